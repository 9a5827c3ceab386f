/*
 * Plays a scripted dialogue from a list of TextInfo entries with a typewriter effect, speaker name
 * and two tinted NPC effects. Init looks up the label children, the user and effect managers and
 * the speech window. Do starts at entry 0 and sets the text, name and effects. Update then reveals
 * one character every 0.04 seconds by sliding the colorText tag forward through the label text.
 * SetNext first completes a partly shown line and otherwise moves to the next entry. IsEnd becomes
 * true once the index passes the last entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LobbyTrainingLabelAndSpriteUpdater : MonoBehaviour {
	// Member Variable
	private const string GameObjectNameLabelName = "LabelName";
	private const string GameObjectNameLabel = "Label";
	private const float Interval = 0.04f;
	private List<TrainingProlog.TextInfo> info = null;
	private float lapse;
	private int indexString;
	private int index;
	private UILabel labelName = null;
	private UILabel label = null;
	private UserManager userManager = null;
	private Effect effectNPCLeft = null;
	private Effect effectNPCRight = null;
	private EffectManager effectManager = null;
	private LobbyTutorialNickNameNPCWnd speechWnd = null;
	/// <summary>
	/// NGUI colour tag with zero alpha; everything after it in the label is invisible, so its
	/// position marks how far the line has been revealed.
	/// </summary>
	private string colorText = "[ffffff00]";
	private enum State {
		ProcessAddText, ProcessWaitTime, End
	}
	// End.

	public LobbyTrainingLabelAndSpriteUpdater() {
	}

	public void Init() {
		labelName = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameLabelName, transform);
		label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameLabel, transform);
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if(userManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if(effectManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		speechWnd = topWnd.Find(WndType.LobbyTutorialNickNameNPC) as LobbyTutorialNickNameNPCWnd;
		if(speechWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
	}

	/// <summary>
	/// Null or empty input is logged and leaves the previous dialogue state untouched.
	/// </summary>
	public void Do(List<TrainingProlog.TextInfo> theInfo) {
		if(theInfo == null || theInfo.Count == 0) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		info = theInfo;
		index = 0;
		SetLabel();
		SetSpriteAndName();
		gameObject.SetActive(true);
		indexString = 0;
		// Starting time for the Interval check in Update.
		lapse = Time.time;
	}

	/// <summary>
	/// Builds the current entry's text and prefixes colorText, so the whole line starts hidden and
	/// is revealed from character 0.
	/// </summary>
	private void SetLabel() {
		if(label == null || userManager == null) {
			return;
		}
		if(info.Count <= index) {
			return;
		}
		// This one entry type is a format string filled with the player's own name.
		if(info[index].type == TextType.LobbyTrainingLabelAndSpriteUpdater_AddInfos04) {
			label.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(info[index].type), userManager.GetName(userManager.MyAccount));
		} else {
			label.text = MonoSingleton<TextManager>.Instance.GetValue(info[index].type);
		}
		label.text = label.text.Insert(0, colorText);
	}

	/// <summary>
	/// The speaking side gets the brighter 0.5 grey tint and the other side 0.25, so the listener
	/// appears dimmed.
	/// </summary>
	private void SetSpriteAndName() {
		if(userManager == null) {
			return;
		}
		if(info.Count <= index) {
			return;
		}
		if(info[index].directionSpeecher == TrainingProlog.DirectionSpeecher.Left) {
			SetColorAndText(new Color(0.5f, 0.5f, 0.5f), new Color(0.25f, 0.25f, 0.25f), info[index]);
		} else if(info[index].directionSpeecher == TrainingProlog.DirectionSpeecher.Right) {
			SetColorAndText(new Color(0.25f, 0.25f, 0.25f), new Color(0.5f, 0.5f, 0.5f), info[index]);
		}
	}

	private void SetColorAndText(Color theColorLeft, Color theColorRight, TrainingProlog.TextInfo textInfo) {
		if(labelName == null || effectManager == null || speechWnd == null || userManager == null) {
			return;
		}

		// Left NPC is placed facing forward and the right one is rotated 180 degrees about Y to
		// mirror it; the Vector2 positions widen to Vector3 with z = 0.
		CreateEffect(ref effectNPCLeft,
					textInfo.leftSpriteName,
					new Vector2(20, 40),
					Vector3.zero,
					theColorLeft);
		CreateEffect(ref effectNPCRight,
					textInfo.rightSpriteName,
					new Vector2(860, 50),
					new Vector3(0, 180, 0),
					theColorRight);

		labelName.color = new Color(0.337f, 0.576f, 0.910f);
		labelName.text = MonoSingleton<TextManager>.Instance.GetValue(textInfo.typeName);
		if(textInfo.typeName == TextType.LobbyTrainingLabelAndSpriteUpdater_SetLabelAndSprite02) {
			labelName.color = new Color(0.259f, 0.749f, 0.208f);
		}
		// The player-name entry shows the account name in green, except when the name is "#",
		// where the localized text stays.
		if(textInfo.typeName == TextType.LobbyTrainingLabelAndSpriteUpdater_SetLabelAndSprite02 && userManager.GetName(userManager.MyAccount) != "#") {
			labelName.text = userManager.GetName(userManager.MyAccount);
		}

		// Only the sign of the name label's x is changed: positive and right-aligned for a right
		// speaker, negative and left-aligned otherwise.
		if(textInfo.directionSpeecher == TrainingProlog.DirectionSpeecher.Right) {
			SetLabelPosition(new Vector3(Mathf.Abs(labelName.transform.localPosition.x),
										labelName.transform.localPosition.y,
										labelName.transform.localPosition.z), NGUIText.Alignment.Right);
		} else {
			SetLabelPosition(new Vector3(-Mathf.Abs(labelName.transform.localPosition.x),
										labelName.transform.localPosition.y,
										labelName.transform.localPosition.z), NGUIText.Alignment.Left);
		}
	}

	/// <summary>
	/// Enum.Parse throws if spriteName is not an Effect.Type member name. If the slot already holds
	/// an effect of that type it is only recoloured; otherwise a new effect is created under the
	/// speech window and placed.
	/// </summary>
	public void CreateEffect(ref Effect effect, string spriteName, Vector3 thePosition, Vector3 theEularAngles, Color theColor) {
		Effect.Type type = (Effect.Type)Enum.Parse(typeof(Effect.Type), spriteName);
		if(effect != null && effect.TheType == type) {
			SetEffectColor(ref effect, theColor);
			return;
		} 

		effect = effectManager.Create(type, speechWnd.transform, null, true, true);
		if(effect == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		effect.transform.localPosition = thePosition;
		effect.transform.localEulerAngles = theEularAngles;
		SetEffectColor(ref effect, theColor);
	}

	/// <summary>
	/// Renderer.material gives the renderer its own material instance, so the tint affects only
	/// this effect.
	/// </summary>
	private void SetEffectColor(ref Effect effect, Color theColor) {
		SkinnedMeshRenderer skinnedMeshRenderer = effect.GetComponentInChildren<SkinnedMeshRenderer>();
		if(skinnedMeshRenderer == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		skinnedMeshRenderer.material.SetColor("_TintColor", theColor);
	}

	private void SetLabelPosition(Vector3 thePosition, NGUIText.Alignment alignment) {
		labelName.transform.localPosition = thePosition;
		labelName.alignment = alignment;
	}

	/// <summary>
	/// Stops once indexString reaches the visible length (label length minus the tag), and
	/// otherwise advances at most one step per Interval.
	/// </summary>
	void Update() {
		if(label == null) {
			return;
		}
		if((label.text.Length - colorText.Length) <= indexString) {
			return;
		}

		if(Time.time - lapse < Interval) {
			return;
		}

		lapse = Time.time;
		ShowOneText();
	}

	/// <summary>
	/// Removes the tag, moves the reveal index past one character and reinserts the tag there.
	/// Embedded markup is revealed whole: for "ab[ff0000]cd[-]e" at index 2, IndexOf("[-]") gives
	/// 12, +2 gives 14, ++ gives 15, so the tag lands before 'e'.
	/// </summary>
	private void ShowOneText() {
		if(label == null) {
			return;
		}
		label.text = label.text.Replace(colorText, string.Empty);
		if(label.text.Length <= indexString) {
			return;
		}

		if(label.text[indexString].Equals('[')) {
			indexString = label.text.IndexOf("[-]", indexString) + 2;
		}

		++indexString;
		// At the end of the text the tag is not reinserted, leaving the line fully visible.
		if(label.text.Length <= indexString) {
			return;
		}
		label.text = label.text.Insert(indexString, colorText);
	}

	/// <summary>
	/// First tap on an unfinished line jumps indexString to the plain length, so ShowOneText only
	/// strips the tag and shows everything. A later tap advances to the next entry.
	/// </summary>
	public void SetNext() {
		if(label == null) {
			return;
		}
		if(IsEnd() == true) {
			return;
		}

		int length = label.text.Length - colorText.Length;
		if(length > indexString) {
			indexString = length;
			ShowOneText();
		} else {
			indexString = 0;
			++index;
			SetLabel();
			SetSpriteAndName();
		}
	}

	/// <summary>
	/// Reports false before any Do call, so an unstarted updater never looks finished.
	/// </summary>
	public bool IsEnd() {
		if(info == null) {
			return false;
		}
		if(info.Count > index) {
			return false;
		}

		return true;
	}
}
