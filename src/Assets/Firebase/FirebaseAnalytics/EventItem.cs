/*
 * Stores an event type number and, through SetLabel, writes localized text into the label found
 * under the child named by ButtonNamePore, logging when that label is absent.
 */
using UnityEngine;

public class EventItem : MonoBehaviour
{
	private int eventType;
	private const string ButtonNamePore = "ButtonPore";

	public int EventType
	{ 
		get { return eventType; } 
		set { eventType = value; } 
	}

	public void SetLabel()
	{
		UILabel labelPore = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(ButtonNamePore, transform);
		if (labelPore == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		labelPore.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.EventItem_SetLabel);
	}
}
