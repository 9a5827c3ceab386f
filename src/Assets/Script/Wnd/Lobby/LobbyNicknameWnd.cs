/*
 * Window where the player enters a nickname and picks a nation, which are sent to the server
 * together. OnInit finds the panel, slide tween, button, input and flag sprite, builds the
 * language-to-nation table and sets localized labels. OnShow replays the slide-in, picks a default
 * nation from the device language (or at random) and shows its flag. The main button runs Send,
 * which validates the name before queuing the nickname packet. The nation button opens the
 * LobbyNationWnd child; UpdateSpriteNation is the public way to replace the chosen nation and its
 * flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyNicknameWnd : Wnd {

	// Member Variable
	private const string GameObjectNameInputName = "InputName";
	private const string GameObjectNameSpriteNation = "SpriteWindow/SpriteNation";
	private const string ButtonNameButton = "Button";
	private const string ButtonNameNation = "ButtonNation";
	private const float Length = 2.0f;
	private const int MinSize = 2;
	private const int MaxSize = 16;
	/// <summary>
	/// Exclusive upper bound for the random default nation, so it falls in 0 to 235.
	/// </summary>
	private const int NationCount = 236;
	/// <summary>
	/// Chosen nation as an int; it is cast to Nation.Type for the flag sprite name and sent as is.
	/// </summary>
	private int nation;
	private UISprite spriteNation;
	private TweenPosition tweenPosition = null;
	private UIButton button = null;
	private UIInput input = null;
	private SendActionManager sendActionManager = null;
	private GameOptionManager gameOptionManager = null;
	WordFilter wordFilter = new WordFilter();
	/// <summary>
	/// Maps the device language to a default nation; several languages share one nation.
	/// </summary>
	private Dictionary<SystemLanguage, Nation.Type> nationTypes = new Dictionary<SystemLanguage, Nation.Type>();
	// End.

	public LobbyNicknameWnd() : base() {}

	public override void SetType() {
		wndType = WndType.LobbyNickname;
	}

	/// <summary>
	/// Each failed lookup logs and returns, leaving later fields null; Send and OnShow check those
	/// fields before use.
	/// </summary>
	protected override void OnInit() {
		UIPanel panel = GetComponentInChildren<UIPanel>();
		if(panel == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		tweenPosition = panel.GetComponentInChildren<TweenPosition>() as TweenPosition;
		if(tweenPosition == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		// Button and input are looked up under the tweened object, not the panel.
		button = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameButton, tweenPosition.transform) as UIButton;
		input = MonoSingleton<UtilManager>.Instance.GetChild<UIInput>(GameObjectNameInputName, tweenPosition.transform) as UIInput;

		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager") as SendActionManager;
		if(sendActionManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		spriteNation = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameSpriteNation, panel.transform) as UISprite;
		AddNationTypes();

		gameOptionManager = MonoSingleton<UtilManager>.Instance.FindComponent<GameOptionManager>("GameOptionManager") as GameOptionManager;
		if(gameOptionManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		InitUILabelSetter();
	}

	private void AddNationTypes() {
		// Clearing first keeps a repeated OnInit from throwing on duplicate keys in
		// Dictionary.Add.
		nationTypes.Clear();
		nationTypes.Add(SystemLanguage.Afrikaans, Nation.Type.ZA);
		nationTypes.Add(SystemLanguage.Arabic, Nation.Type.SA);
		nationTypes.Add(SystemLanguage.Basque, Nation.Type.TT);
		nationTypes.Add(SystemLanguage.Belarusian, Nation.Type.BY);
		nationTypes.Add(SystemLanguage.Bulgarian, Nation.Type.BG);
		nationTypes.Add(SystemLanguage.Catalan, Nation.Type.ES);
		nationTypes.Add(SystemLanguage.Chinese, Nation.Type.CN);
		nationTypes.Add(SystemLanguage.Czech, Nation.Type.CZ);
		nationTypes.Add(SystemLanguage.Danish, Nation.Type.DK);
		nationTypes.Add(SystemLanguage.Dutch, Nation.Type.NL);
		nationTypes.Add(SystemLanguage.English, Nation.Type.GB);
		nationTypes.Add(SystemLanguage.Estonian, Nation.Type.EE);
		nationTypes.Add(SystemLanguage.Faroese, Nation.Type.DK);
		nationTypes.Add(SystemLanguage.Finnish, Nation.Type.FI);
		nationTypes.Add(SystemLanguage.French, Nation.Type.FR);
		nationTypes.Add(SystemLanguage.German, Nation.Type.DE);
		nationTypes.Add(SystemLanguage.Greek, Nation.Type.GR);
		nationTypes.Add(SystemLanguage.Hebrew, Nation.Type.IL);
		nationTypes.Add(SystemLanguage.Hungarian, Nation.Type.HU);
		nationTypes.Add(SystemLanguage.Icelandic, Nation.Type.IS);
		nationTypes.Add(SystemLanguage.Indonesian, Nation.Type.ID);
		nationTypes.Add(SystemLanguage.Italian, Nation.Type.IT);
		nationTypes.Add(SystemLanguage.Japanese, Nation.Type.JP);
		nationTypes.Add(SystemLanguage.Korean, Nation.Type.KR);
		nationTypes.Add(SystemLanguage.Latvian, Nation.Type.LV);
		nationTypes.Add(SystemLanguage.Lithuanian, Nation.Type.LT);
		nationTypes.Add(SystemLanguage.Norwegian, Nation.Type.NO);
		nationTypes.Add(SystemLanguage.Polish, Nation.Type.PL);
		nationTypes.Add(SystemLanguage.Portuguese, Nation.Type.PT);
		nationTypes.Add(SystemLanguage.Romanian, Nation.Type.RO);
		nationTypes.Add(SystemLanguage.Russian, Nation.Type.RU);
		nationTypes.Add(SystemLanguage.SerboCroatian, Nation.Type.IN);
		nationTypes.Add(SystemLanguage.Slovak, Nation.Type.SK);
		nationTypes.Add(SystemLanguage.Slovenian, Nation.Type.SI);
		nationTypes.Add(SystemLanguage.Spanish, Nation.Type.ES);
		nationTypes.Add(SystemLanguage.Swedish, Nation.Type.SE);
		nationTypes.Add(SystemLanguage.Thai, Nation.Type.TH);
		nationTypes.Add(SystemLanguage.Turkish, Nation.Type.TR);
		nationTypes.Add(SystemLanguage.Ukrainian, Nation.Type.UA);
		nationTypes.Add(SystemLanguage.Vietnamese, Nation.Type.VN);
		nationTypes.Add(SystemLanguage.ChineseSimplified, Nation.Type.CN);
		nationTypes.Add(SystemLanguage.ChineseTraditional, Nation.Type.CN);
	}

	protected override void InitUILabelSetter() {
		uiLabelSetter.Init(transform);
		uiLabelSetter.AddLabelPathAndTextType("Panel/SpriteWindow/Button/Label", TextType.LobbyNicknameWnd_InitUILabelSetter01);
		uiLabelSetter.AddLabelPathAndTextType("Panel/SpriteWindow/LabelTitle", TextType.LobbyNicknameWnd_InitUILabelSetter02);
		uiLabelSetter.AddLabelPathAndTextType("Panel/SpriteWindow/LabelLeaderName", TextType.LobbyNicknameWnd_InitUILabelSetter03);
		uiLabelSetter.AddLabelPathAndTextType("Panel/SpriteWindow/LabelNameNotice", TextType.LobbyNicknameWnd_InitUILabelSetter04);
		uiLabelSetter.SetUILabelText();
	}

	/// <summary>
	/// The click sound plays for every button before dispatching by button name.
	/// </summary>
	public override void OnClick(string buttonName, GameObject gameObject) {
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

		if(buttonName.Equals(ButtonNameButton)) {
			Send();
		} else if(buttonName.Equals(ButtonNameNation)) {
			ShowChild(WndType.LobbyNationWnd);
		}
	}

	/// <summary>
	/// Checks run in order and the first failure shows its message and returns, so nothing is sent.
	/// The order is: missing components, empty input, placeholder text, length, then word filter.
	/// </summary>
	private void Send() {
		if(input == null || sendActionManager == null || gameOptionManager == null) {
			Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionNickname_Do01), MessageWnd.Type.Ok, null, null);
			return;
		}

		if(string.IsNullOrEmpty(input.value)) {
			Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyNicknameWnd_Send01), MessageWnd.Type.Ok, null, null);
			return;
		}

		// Unchanged placeholder text counts as an empty name.
		if(input.value.Equals(input.defaultText)) {
			Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyNicknameWnd_Send01), MessageWnd.Type.Ok, null, null);
			return;
		}

		// Length counts UTF-16 chars: "A" (1) and a 17-character name are rejected, while 2 to 16
		// pass.
		if(input.value.Length < MinSize || MaxSize < input.value.Length) {
			Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionNickname_Do02), MessageWnd.Type.Ok, null, null);
			return;
		}

		// For Korean, both slang and bad format are rejected; other languages only get the format
		// check.
		if(gameOptionManager.Language == TextManager.LanguageType.Korean) {
			WordFilter.FilterType result = wordFilter.Do(input.value);
			if(result == WordFilter.FilterType.Slang) {
				Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyNicknameWnd_Send02), MessageWnd.Type.Ok, null, null);
				return;
			} else if(result == WordFilter.FilterType.WrongFormat) {
				Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyNicknameWnd_Send03), MessageWnd.Type.Ok, null, null);
				return;
			}
		} else {
			WordFilter.FilterType result = wordFilter.DoForeign(input.value);
			if(result == WordFilter.FilterType.WrongFormat) {
				Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyNicknameWnd_Send03), MessageWnd.Type.Ok, null, null);
				return;
			}
		}

		// Arguments go name first, then nation, before the packet is sent.
		sendActionManager.AddArgument(input.value);
		sendActionManager.AddArgument(nation);
		sendActionManager.Do(ClientPacketID.ClientNickname);
	}

	/// <summary>
	/// Each show restarts the slide-in and resets the nation to the default, discarding an earlier
	/// pick, and closes the nation picker.
	/// </summary>
	protected override void OnShow() {
		if(button == null || tweenPosition == null) {
			return;
		}

		tweenPosition.ResetToBeginning();
		tweenPosition.PlayForward();
		button.gameObject.SetActive(true);
		SetDefaultNation();
		UpdateSpriteNation(nation);
		HideChild(WndType.LobbyNationWnd);
	}

	private void SetDefaultNation() {
		if(nationTypes.ContainsKey(Application.systemLanguage)) {
			nation = (int)nationTypes[Application.systemLanguage];
		} else {
			// Random.Range with int arguments excludes the maximum, giving 0 to NationCount - 1.
			nation = Random.Range(0, NationCount);
		}
	}

	/// <summary>
	/// The sprite name is the Nation.Type member name; a value with no matching member turns into
	/// its number as text. Without the sprite, nation is left unchanged.
	/// </summary>
	public void UpdateSpriteNation(int theNation) {
		if(spriteNation == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		nation = theNation;
		spriteNation.spriteName = ((Nation.Type)nation).ToString();
	}
}
