/*
 * Runs the help screen, which has a scrolling list of topic buttons and an explanation area where
 * one topic child window is shown at a time. OnInit looks up the title label, the explanation
 * scroll view, the main button scroll view and the play-mode toggle, then registers localized text
 * for the title and every topic button. Opening the window, or clicking a topic button, hides
 * every help child window, scrolls the explanation back to its start and shows the chosen child.
 * Play mode is the default topic when the window opens, and either back button returns to the
 * lobby.
 */
using UnityEngine;

public class HelpWnd : Wnd
{
	/// <summary>
	/// The value is cast to int and used as an index into the base window's prefab list by
	/// GetHelpItemPrefab: LabelItem is 0 and SpriteItem is 1.
	/// </summary>
	public enum Prefab
	{
		LabelItem,
		SpriteItem
	};

	/// <summary>
	/// OnClick compares these button GameObject names. The topic names are also appended to
	/// PathButtonLabel to reach each button's label and the play-mode toggle.
	/// </summary>
	private const string ButtonNameBack = "ButtonBack";
	private const string ButtonNamePlayMode = "ButtonPlayMode";
	private const string ButtonNameCard = "ButtonCard";
	private const string ButtonNameRule = "ButtonRule";
	private const string ButtonNameRank = "ButtonRank";
	private const string ButtonNamePlayerLevel = "ButtonPlayerLevel";
	private const string ButtonNameGameMoney = "ButtonGameMoney";
	private const string ButtonNameBook = "ButtonBook";
	private const string ButtonNameMyDeck = "ButtonMyDeck";
	private const string ButtonNameQuest = "ButtonQuest";
	private const string ButtonNameMyLeader = "ButtonMyLeader";
	private const string ButtonNameShop = "ButtonShop";
	private const string PanelNameExplanation = "PanelExplanation";
	/// <summary>
	/// Path prefix from this window's transform to the grid of topic buttons. For example,
	/// PathButtonLabel + ButtonNameCard + "/Label" gives "MainContainer/Scroll
	/// View/Grid/ButtonCard/Label".
	/// </summary>
	private const string PathButtonLabel = "MainContainer/Scroll View/Grid/";
	private const string MainScrollViewName = "MainContainer/Scroll View";

	UILabel labelTitle;
	UIScrollView uiScrollviewExplanation;
	UIScrollView uiScrollViewMain;
	/// <summary>
	/// Toggle on the play-mode button. OnShow sets it on so the selected button matches the default
	/// topic shown.
	/// </summary>
	UIToggle uiToggle;

	public HelpWnd()
	{
	}

	public override void SetType()
	{
		this.wndType = WndType.Help;
	}

	protected override void OnInit()
	{
		// OnClick accepts this name as a back button, alongside ButtonNameBack.
		this.backButtonName = "backButton";
		
		// Each lookup below logs its own error code and returns on failure. That leaves the later
		// fields null and skips InitUILabelSetter.
		labelTitle = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>("PanelBackGround/Label", transform);
		if (labelTitle == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach2);
			return;
		}

		UIPanel uiPanelExplanation = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelNameExplanation, transform);
		if (uiPanelExplanation == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach3);
			return;
		}
		// The explanation scroll view sits on the same GameObject as the panel, so it is read with
		// GetComponent rather than by path.
		uiScrollviewExplanation = uiPanelExplanation.GetComponent<UIScrollView>();
		if (uiScrollviewExplanation == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach4);
			return;
		}

		uiScrollViewMain = MonoSingleton<UtilManager>.Instance.GetChild<UIScrollView>(MainScrollViewName, transform);
		if (uiScrollViewMain == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach5);
			return;
		}

		uiToggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(PathButtonLabel + ButtonNamePlayMode, transform);
		if (uiToggle == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach6);
			return;
		}

		InitUILabelSetter();
	}

	protected override void InitUILabelSetter()
	{
		// Registers the title and every topic button label with a text type, then SetUILabelText
		// applies them all. A new topic button needs its own entry here.
		uiLabelSetter.Init(transform);
		uiLabelSetter.AddLabelPathAndTextType("PanelBackGround/Label", TextType.HelpWnd_InitUILabelSetter01);
		uiLabelSetter.AddLabelPathAndTextType(PathButtonLabel + ButtonNamePlayMode + "/Label", TextType.HelpWnd_InitUILabelSetter02);
		uiLabelSetter.AddLabelPathAndTextType(PathButtonLabel + ButtonNameCard + "/Label", TextType.HelpWnd_InitUILabelSetter03);
		uiLabelSetter.AddLabelPathAndTextType(PathButtonLabel + ButtonNameRule + "/Label", TextType.HelpWnd_InitUILabelSetter04);
		uiLabelSetter.AddLabelPathAndTextType(PathButtonLabel + ButtonNameRank + "/Label", TextType.HelpWnd_InitUILabelSetter05);
		uiLabelSetter.AddLabelPathAndTextType(PathButtonLabel + ButtonNamePlayerLevel + "/Label", TextType.HelpWnd_InitUILabelSetter06);
		uiLabelSetter.AddLabelPathAndTextType(PathButtonLabel + ButtonNameGameMoney + "/Label", TextType.HelpWnd_InitUILabelSetter07);
		uiLabelSetter.AddLabelPathAndTextType(PathButtonLabel + ButtonNameBook + "/Label", TextType.HelpWnd_InitUILabelSetter08);
		uiLabelSetter.AddLabelPathAndTextType(PathButtonLabel + ButtonNameMyDeck + "/Label", TextType.HelpWnd_InitUILabelSetter09);
		uiLabelSetter.AddLabelPathAndTextType(PathButtonLabel + ButtonNameQuest + "/Label", TextType.HelpWnd_InitUILabelSetter10);
		uiLabelSetter.AddLabelPathAndTextType(PathButtonLabel + ButtonNameMyLeader + "/Label", TextType.HelpWnd_InitUILabelSetter11);
		uiLabelSetter.AddLabelPathAndTextType(PathButtonLabel + ButtonNameShop + "/Label", TextType.HelpWnd_InitUILabelSetter12);
		uiLabelSetter.SetUILabelText();
	}

	protected override void OnShow()
	{
		// Returns the topic list to its start each time the window opens.
		if(uiScrollViewMain != null)
		{
			uiScrollViewMain.ResetPosition();
		}
		uiToggle.value = true;

		// Same sequence as the play-mode branch in OnClick: hide every topic, then show play mode
		// as the default.
		HideAllChild ();
		
		ShowChild(WndType.HelpPlayMode);

		MonoSingleton<GA>.Instance.LogScreen("Help");
	}

	void HideAllChild()
	{
		// Walks the enum by increment, so it hides every WndType value from HelpPlayMode to
		// HelpShop inclusive. A topic placed outside that range would not be hidden.
		for (WndType wndType = WndType.HelpPlayMode; wndType <= WndType.HelpShop; ++wndType)
		{
			HideChild(wndType);
		}

		// Resetting here makes every topic switch start its explanation at the top.
		ScrollViewResetPosition ();
	}

	/// <summary>
	/// Does nothing when OnInit returned before finding the explanation scroll view.
	/// </summary>
	public void ScrollViewResetPosition()
	{
		if (uiScrollviewExplanation != null)
		{
			uiScrollviewExplanation.ResetPosition();
		}
	}

	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		// The click sound plays for every button name, including names that match none of the
		// branches below.
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

		if (buttonName.Equals(ButtonNameBack) || buttonName.Equals(backButtonName))
		{
			Change(this.wndType, WndType.Lobby);
		}
		else if (buttonName.Equals(ButtonNamePlayMode))
		{
			// Each topic branch hides all help children first, so only the clicked topic remains
			// visible.
			HideAllChild();
			
			ShowChild(WndType.HelpPlayMode);
		}
		else if (buttonName.Equals(ButtonNameCard))
		{
			HideAllChild();

			ShowChild(WndType.HelpCard);
		}
		else if (buttonName.Equals(ButtonNameRule))
		{
			HideAllChild();
			
			ShowChild(WndType.HelpRule);
		}
		else if (buttonName.Equals(ButtonNameRank))
		{
			HideAllChild();

			ShowChild(WndType.HelpRank);
		}
		else if (buttonName.Equals(ButtonNamePlayerLevel))
		{
			HideAllChild();

			ShowChild(WndType.HelpPlayerLevel);
		}
		else if (buttonName.Equals(ButtonNameGameMoney))
		{
			HideAllChild();
			
			ShowChild(WndType.HelpGameMoney);
		}
		else if (buttonName.Equals(ButtonNameBook))
		{
			HideAllChild();
			
			ShowChild(WndType.HelpBook);
		}
		else if (buttonName.Equals(ButtonNameMyDeck))
		{
			HideAllChild();

			ShowChild(WndType.HelpMyDeck);
		}
		else if (buttonName.Equals(ButtonNameQuest))
		{
			HideAllChild();

			ShowChild(WndType.HelpQuest);
		}
		else if (buttonName.Equals(ButtonNameMyLeader))
		{
			HideAllChild();
			
			ShowChild(WndType.HelpMyLeader);
		}
		else if (buttonName.Equals(ButtonNameShop))
		{
			HideAllChild();
			
			ShowChild(WndType.HelpShop);
		}
	}

	/// <summary>
	/// Reads the base window's prefab at the enum's int position; for example, Prefab.SpriteItem
	/// reads index 1.
	/// </summary>
	public GameObject GetHelpItemPrefab(Prefab type)
	{
		return GetPrefab((int)type);
	}
}
