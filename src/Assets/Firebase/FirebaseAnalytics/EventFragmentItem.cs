/*
 * Fills one daily fragment cell: SetFragmentValue writes a day caption and a quantity into child
 * labels and stores the day, which SetDisable later compares with the visit day to switch on the
 * stamp and disable sprites. SetFragmentValue has to run first, since day stays 0 until it
 * succeeds.
 */
using UnityEngine;

public class EventFragmentItem : MonoBehaviour
{
	private const string SpriteNameStamp = "SpriteStamp";
	private const string SpriteNameDisable = "SpriteDisable";
	private const string LabelNameDay = "LabelDay";
	private const string LabelNameQuantity = "LabelQuantity";

	private int day;

	public void SetFragmentValue(int theDay, int quantity)
	{
		// Both labels are looked up before anything is written, so a missing label logs and leaves
		// day unchanged.
		UILabel labelDay = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameDay, transform);
		UILabel labelQuantity = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameQuantity, transform);
		if (labelDay == null || labelQuantity == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		day = theDay;
		labelDay.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.EventFragmentItem_SetFragmentValue01), day);
		labelQuantity.text = quantity.ToString();
	}

	public void SetDisable(int visitDay)
	{
		// Only cells whose day is at or before visitDay are marked; e.g. day 3 with visitDay 5
		// turns both sprites on, while day 6 returns here and changes nothing.
		if (day > visitDay) return;
		UISprite spriteStamp = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameStamp, transform);
		UISprite spriteDisable = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameDisable, transform);
		if (spriteStamp == null || spriteDisable == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		spriteStamp.gameObject.SetActive(true);
		spriteDisable.gameObject.SetActive(true);
	}
}
