/*
 * Plays a looping frame animation for an Ability inside a popup that scales in. SetSkillCartoon
 * restarts the scale tween, loads the ability's atlas and shows frame 1. When the tween finishes
 * it calls StartUpdate by name, which starts the frame clock, and Update then steps through
 * numbered sprites every SkillCartoonLength seconds. The state field decides what a finished tween
 * means: from None it starts the animation, and from Close it deactivates the object.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 스킬 만화 아이템.
/// </summary>
public class SkillCartoonItem : MonoBehaviour
{
	private enum State { None, Update, Close }

	private const string Prefix = "SkillCartoon";
	private const string SpriteNameIllustration = "SpriteIllustration";
	private const string LabelNameLabel = "Label";

	private float lapse;
	/// <summary>
	/// Current frame, counted from 1; it feeds the two-digit suffix of the sprite name.
	/// </summary>
	private int number = 1;
	private Ability ability;
	private UISprite sprite;
	private StringBuilder stringbuilider = new StringBuilder();
	private TweenScale tweenScale;
	private SkillCartoonItem.State state;
	
	/// <summary>
	/// SetSkillCartoon.
	/// </summary>
	public void SetSkillCartoon(Ability theAbility)
	{
		// Fetched before SetActiveLabelAndButton, which needs it to restart the tween.
		tweenScale = GetComponent<TweenScale>();
		if(tweenScale == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		// The tween calls StartUpdate by name on this GameObject when it finishes, so that
		// method's name must match this string.
		tweenScale.callWhenFinished = "StartUpdate";
		tweenScale.eventReceiver = gameObject;
		
		SetActiveLabelAndButton();
		
		ability = theAbility;
		
		sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameIllustration,
		                                                                transform);
		if(sprite == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		sprite.atlas = LoadAtlas(ability.SkillCartoonType);
		if(sprite.atlas == null)
		{
			return;
		}
		
		// Frame 1 is shown right away, but state None keeps Update idle until the tween finishes.
		number = 1; //1부터 시작한다.
		state = SkillCartoonItem.State.None;
		sprite.spriteName = SetSpriteName();
	}

	private void StartUpdate()
	{
		number = 1;
		
		// A tween that finishes in the Update state only resets the frame number.
		if(state == SkillCartoonItem.State.None)
		{
			state = SkillCartoonItem.State.Update;
			lapse = Time.time;
		}
		else if(state == SkillCartoonItem.State.Close)
		{
			gameObject.SetActive(false);
			state = SkillCartoonItem.State.None;
		}
	}

	private void SetActiveLabelAndButton()
	{
		UILabel labelButton = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameLabel,
		                                                                            transform);
		if(labelButton == null || tweenScale == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Calling ResetToBeginning before PlayForward makes the scale-in replay from the start on
		// every call.
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();		
		gameObject.SetActive(true);
		labelButton.gameObject.SetActive(true);
		labelButton.text = MonoSingleton<TextManager>.Instance.GetValue(
			                   TextType.SkillCartoonItem_SetSKillCartoon01);
	}
	
	private UIAtlas LoadAtlas(AtlasManager.AtlasType type)
	{
		AtlasManager atlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>(
			                            "AtlasManager");
		if(atlasManager == null)
		{
			return null;
		}
		
		GameObject theGameObject = atlasManager.Load(type, true);
		if(theGameObject == null)
		{
			return null;
		}
		
		UIAtlas uiAtlas = theGameObject.GetComponent<UIAtlas>();
		if(uiAtlas == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return null;
		}
		
		return uiAtlas;
	}

	private string SetSpriteName()
	{
		// Setting Length to 0 reuses one builder instead of allocating a new one on every frame
		// step.
		stringbuilider.Length = 0;
		
		if(ability == null)
		{
			return stringbuilider.ToString();
		}
		
		stringbuilider.Append(Prefix);
		stringbuilider.Append(ability.IllustrationSpriteName);
		// For example, IllustrationSpriteName "Fire" with number 3 gives "SkillCartoonFire03".
		stringbuilider.Append(number.ToString("00"));
		
		return stringbuilider.ToString();
	}

	private void Update()
	{
		if(ability == null || sprite == null || state == SkillCartoonItem.State.None)
		{
			return;
		}
		
		// Advances only once SkillCartoonLength seconds have passed since the last step.
		if(Time.time - lapse < ability.SkillCartoonLength)
		{
			return;
		}
		lapse = Time.time;
		
		number++;
		// Wraps after the last frame: with SkillCartoonCount 4 the frames go 1, 2, 3, 4, 1.
		if(number > ability.SkillCartoonCount)
		{
			number = 1;
		}
		
		sprite.spriteName = SetSpriteName();
	}
}
