/*
 * Runs the my-card screen. OnInit finds its child windows (deck list, deck editor, card list,
 * enlarged card, sell dialog) and the shared managers once. SetView then switches which of those
 * children are visible. Sort buttons inside a pull-down filter panel pass a sort type to the card
 * list, highlight the pressed button's label and spring a frame under it. The back key closes the
 * topmost open popup before leaving for the lobby. Hiding the window saves the card list's
 * new-card state and clears the lobby's new marker when none remain.
 */
using UnityEngine;
using System.Collections;

public class MyCardWnd : Wnd
{
	/// <summary>
	/// Chooses the child layout in SetView: the default shows the card list beside the deck list,
	/// and the other two replace the deck list with the deck editor.
	/// </summary>
	public enum ViewType { CardListDefault, CardListDeckMake, CardListDeckEdit, }

	const string ButtonNameTutorial = "ButtonTutorial";
	const string ButtonNameBack = "ButtonBack";
	const string ButtonNameFilter = "ButtonFilter";
	const string ButtonNameRecent = "ButtonRecent";
	const string ButtonNameLowMana = "ButtonLowMana";
	const string ButtonNameHighMana = "ButtonHighMana";
	const string ButtonNameRarity = "ButtonRarity";
	const string ButtonNameCategory = "ButtonCategory";

	const string PanelName = "Panel";
	const string SpriteNameFrame = "Panel/SpriteFrame";
	const string SpriteNameSpereateLine = "SpriteSeperateLine";

	/// <summary>
	/// Filter toggle button; SetView returns at once while it is null.
	/// </summary>
	UIButton button;
	StageManager stageManager;
	DeckListWnd deckListWnd;
	DeckEditWnd deckEditWnd;
	CardListWnd cardListWnd;
	UIPanel panel;
	SpringPosition springPosition;
	UISprite spriteSepereateLine;
	/// <summary>
	/// Label currently highlighted as the active sort; SetLabelColor swaps it through a ref so the
	/// previous label can be reset.
	/// </summary>
	UILabel labelFilter;

	MyCardShowBigWnd myCardShowBigWnd;
	MyCardSellWnd myCardSellWnd;
	UIUnitMaker uiUnitMaker;
	LobbyWnd lobbyWnd;
	UserManager userManager;

	public override void SetType()
	{
		wndType = WndType.MyCard;
	}

	protected override void OnInit()
	{
		// Name sent by the back key; OnClick handles it apart from ButtonBack, which leaves for
		// the lobby with no popup checks.
		backButtonName = "backButton";

		stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
		// Each lookup returns early on failure, so every field after a missing one stays null;
		// later methods guard against that with their own null checks.
		if (stageManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		deckListWnd = FindChild(WndType.DeckList) as DeckListWnd;
		if (deckListWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		deckEditWnd = FindChild(WndType.DeckEdit) as DeckEditWnd;
		if (deckEditWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

		cardListWnd = FindChild(WndType.CardList) as CardListWnd;
		if (cardListWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }

		spriteSepereateLine = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameSpereateLine, transform);
		if (spriteSepereateLine == null) { MonoSingleton<CLog>.Instance.ErrorLog(5); return; }

		myCardShowBigWnd = FindChild(WndType.MyCardShowBig) as MyCardShowBigWnd;
		if (myCardShowBigWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(6); return; }

		myCardSellWnd = myCardShowBigWnd.FindChild(WndType.MyCardSell) as MyCardSellWnd;
		if (myCardSellWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(7); return; }

		uiUnitMaker = MonoSingleton<UtilManager>.Instance.FindComponent<UIUnitMaker>("UIUnitMaker");
		if (uiUnitMaker == null) { MonoSingleton<CLog>.Instance.ErrorLog(8); return; }

		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(9); return; }

		lobbyWnd = topWnd.FindChild(WndType.Lobby) as LobbyWnd;
		if (lobbyWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(10); return; }

		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(11); return; }
		
		panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelName, transform);
		// The frame sits under the filter panel, so it is looked up from panel rather than from
		// this window.
		springPosition = MonoSingleton<UtilManager>.Instance.GetChild<SpringPosition>(SpriteNameFrame, panel.transform);

		button = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameFilter, transform);

		// The low-mana button starts highlighted with the frame under it; no sort is sent to the
		// card list here.
		UIButton uiButton = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>("Grid/ButtonLowMana", panel.transform);
		MoveFrame(uiButton.transform.localPosition);
		SetLabelColor(uiButton.gameObject, ref labelFilter, Color.white);

		// The filter panel starts hidden and opens only through the filter button.
		ClosetFilter();

		InitUILabelSetter();
	}

	protected override void InitUILabelSetter()
	{
		// Each path is relative to this window's transform and is paired with a text type;
		// SetUILabelText then fills every registered label.
		uiLabelSetter.Init(transform);

		uiLabelSetter.AddLabelPathAndTextType("LabelMyCard", TextType.MyCardWnd_InitUILabelSetter01);
		uiLabelSetter.AddLabelPathAndTextType("MyCardShowBigWnd/MyCardSellWnd/Panel/ButtonYes/Label", TextType.MyCardWnd_InitUILabelSetter02);
		uiLabelSetter.AddLabelPathAndTextType("MyCardShowBigWnd/MyCardSellWnd/Panel/ButtonNo/Label", TextType.MyCardWnd_InitUILabelSetter03);
		uiLabelSetter.AddLabelPathAndTextType("MyCardShowBigWnd/MyCardSellWnd/Panel/ButtonOk/Label", TextType.MyCardWnd_InitUILabelSetter04);
		uiLabelSetter.AddLabelPathAndTextType("MyCardShowBigWnd/MyCardSellWnd/Panel/ButtonShop/Label", TextType.MyCardWnd_InitUILabelSetter05);
		uiLabelSetter.AddLabelPathAndTextType("ButtonFilter/Label", TextType.MyCardWnd_InitUILabelSetter07);
		uiLabelSetter.AddLabelPathAndTextType("Panel/Grid/ButtonRecent", TextType.MyCardWnd_InitUILabelSetter08);
		uiLabelSetter.AddLabelPathAndTextType("Panel/Grid/ButtonHighMana", TextType.MyCardWnd_InitUILabelSetter09);
		uiLabelSetter.AddLabelPathAndTextType("Panel/Grid/ButtonLowMana", TextType.MyCardWnd_InitUILabelSetter10);
		uiLabelSetter.AddLabelPathAndTextType("Panel/Grid/ButtonCategory", TextType.BookCardInfo_InitUILabelSetter01);
		uiLabelSetter.AddLabelPathAndTextType("DeckListWnd/ButtonMake/Label", TextType.MyCardWnd_InitUILabelSetter11);
		uiLabelSetter.AddLabelPathAndTextType("DeckListWnd/LabelTitle", TextType.MyCardWnd_InitUILabelSetter12);
		uiLabelSetter.AddLabelPathAndTextType("Panel/Grid/ButtonRarity", TextType.BookCardInfo_InitUILabelSetter05);

		uiLabelSetter.SetUILabelText();
	}

	void ClosetFilter()
	{
		// Called from OnInit, OnShow and SetView, so it returns quietly when the panel was never
		// found.
		if (panel == null) return;

		panel.gameObject.SetActive(false);
	}

	void SetLabelColor(GameObject gameObject, ref UILabel preLabel, Color color)
	{
		if (gameObject == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Resets the previously highlighted label to the given colour without gradient, e.g. the
		// low-mana label when high-mana is pressed.
		if (preLabel != null)
		{
			preLabel.applyGradient = false;
			preLabel.color = color;
		}

		// The new label is written back through preLabel so the next call resets it; if the object
		// has no label, preLabel becomes null and the next call resets nothing.
		UILabel curLabel = preLabel = gameObject.GetComponentInChildren<UILabel>();
		if (curLabel == null) return;

		curLabel.color = Color.white;
		curLabel.applyGradient = true;
	}

	void MoveFrame(Vector3 position)
	{
		if (springPosition == null) return;

		// Springs the frame to the button's local position shifted 5 units down, e.g. a button at
		// (0, 40) sends it to (0, 35), with strength 10.
		SpringPosition.Begin(springPosition.gameObject, position - (Vector3.up * 5), 10);
	}

	public override void OnClick(string buttonName, GameObject gameObject)
	{
		// Any missing dependency silences every button, including the click sound.
		if (panel == null || cardListWnd == null || messageWnd == null || myCardSellWnd == null || myCardShowBigWnd == null || userManager == null) return;

		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

		// Closes one layer per press, topmost first: message box, then sell dialog together with
		// the enlarged card, then the enlarged card alone, and only after that the lobby.
		if (buttonName.Equals(backButtonName))
		{
			// 튜토리얼이 진행 중일 때는 이 버튼을 막는다.
			if (userManager.Player.GetTutorialStage(userManager.MyAccount) < TutorialStage.TutorialStageType.MyCard) return;

			if (messageWnd.IsShow())
			{
				messageWnd.Hide();
				return;
			}

			if (myCardSellWnd.IsShow())
			{
				myCardShowBigWnd.Hide();
				myCardSellWnd.Hide();

				return;
			}

			if (myCardShowBigWnd.IsShow())
			{
				MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardOutCard);

				// The enlarged card is closed by playing its tween backwards instead of being
				// hidden outright.
				myCardShowBigWnd.TweenPlayReverse();

				return;
			}

			Change(wndType, WndType.Lobby);
		}
		else if (buttonName.Equals(ButtonNameBack))
		{
			Change(wndType, WndType.Lobby);
		}
		else if (buttonName.Equals(ButtonNameFilter))
		{
			// Toggles the filter panel; activeInHierarchy also reads false when a parent is
			// inactive.
			if (panel.gameObject.activeInHierarchy)
			{
				ClosetFilter();
			}
			else
			{
				panel.gameObject.SetActive(true);
			}
		}
		else if (buttonName.Equals(ButtonNameLowMana))
		{
			// Each sort button sends its sort type, then moves the highlight and the frame to the
			// pressed button.
			ViewSort(CardListWnd.SortType.LowMana);

			SetLabelColor(gameObject, ref labelFilter, Color.white);
			MoveFrame(gameObject.transform.localPosition);
		}
		else if (buttonName.Equals(ButtonNameHighMana))
		{
			ViewSort(CardListWnd.SortType.HighMana);

			SetLabelColor(gameObject, ref labelFilter, Color.white);
			MoveFrame(gameObject.transform.localPosition);
		}
		else if (buttonName.Equals(ButtonNameRecent))
		{
			ViewSort(CardListWnd.SortType.Recent);

			SetLabelColor(gameObject, ref labelFilter, Color.white);
			MoveFrame(gameObject.transform.localPosition);
		}
		else if (buttonName.Equals(ButtonNameRarity))
		{
			ViewSort(CardListWnd.SortType.Rarity);

			SetLabelColor(gameObject, ref labelFilter, Color.white);
			MoveFrame(gameObject.transform.localPosition);
		}
		else if (buttonName.Equals(ButtonNameCategory))
		{
			ViewSort(CardListWnd.SortType.Category);

			SetLabelColor(gameObject, ref labelFilter, Color.white);
			MoveFrame(gameObject.transform.localPosition);
		}
        else if (buttonName.Equals(ButtonNameTutorial))
        {
            // Shows this window itself, then the tutorial child.
            Show();
            ShowChild(WndType.MyCardTutorial);
        }
	}

	void ViewSort(CardListWnd.SortType theType)
	{
		// Returns silently when the card list or the filter panel is missing.
		if (cardListWnd == null || panel == null)
		{
			return;
		}

		cardListWnd.SetViewSort(theType);
	}

	protected override void OnHide()
	{
		if (cardListWnd == null || lobbyWnd == null) return;

		// Saves the new-card state on every hide; from here the lobby marker is only cleared,
		// never set.
		cardListWnd.SaveNewCardTypeXml();

		if (cardListWnd.NewCardTypeCount == 0)
		{
			lobbyWnd.MyCardNew(false);
		}
	}

	protected override void OnShow()
	{
		if (uiUnitMaker == null || userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1); 
			return;
		}

		ClosetFilter();
		// Every show resets to the default card-list layout with the filter closed.
		SetView(ViewType.CardListDefault);

		// Hides the unit maker's front UI while this screen is open.
		uiUnitMaker.ShowUIFront(false);

		// The tutorial child appears only when the stage equals MyCard exactly, while the back key
		// is blocked for any earlier stage.
		if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.MyCard)
        {
			ShowChild(WndType.MyCardTutorial);
        }
        else
        {
			HideChild(WndType.MyCardTutorial);
        }

		// Logs the screen name "MyCard" to the analytics service.
		MonoSingleton<GA>.Instance.LogScreen("MyCard");
	}

	public void SetView(ViewType showType)
	{
		// The filter button stays visible in all three views.
		if (button == null) return;

		if (showType == ViewType.CardListDefault)
		{
			HideChild(WndType.DeckEdit);

			ShowChild(WndType.CardList);
			ShowChild(WndType.DeckList);
			LoadDeckList();
			// Repositioning runs in a coroutine at the end of the frame, after LoadDeckList has
			// filled the list.
			StartCoroutine(RepositionScrollView(WndType.DeckList));

			button.gameObject.SetActive(true);
		}
		else if (showType == ViewType.CardListDeckMake)
		{
			HideChild(WndType.DeckList);
			ShowChild(WndType.CardList);
			ShowChild(WndType.DeckEdit);

			// RepositionScrollView acts only for DeckList; for DeckEdit it just waits out the
			// frame.
			StartCoroutine(RepositionScrollView(WndType.DeckEdit));

			button.gameObject.SetActive(true);
		}
		else if (showType == ViewType.CardListDeckEdit)
		{
			HideChild(WndType.DeckList);
			ShowChild(WndType.DeckEdit);
			ShowChild(WndType.CardList);

			// CardListWnd.OnShow has taken the deck's cards out of the list already; a second time left them below zero.
			StartCoroutine(RepositionScrollView(WndType.DeckEdit));

			button.gameObject.SetActive(true);
		}

		ClosetFilter();
	}

	void ComputeOutCardList()
	{
		if (deckEditWnd == null || cardListWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

        deckEditWnd.ComputeOutCardList();
	}

	void LoadDeckList()
	{
		if (deckListWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		deckListWnd.Load();
	}

	IEnumerator RepositionScrollView(WndType theWndType)
	{
		// Waits for the end of the current frame before acting.
		yield return new WaitForEndOfFrame();

		if (theWndType == WndType.DeckList)
		{
			deckListWnd.Repostion();
		}
	}

	public float GetChangeCardPos()
	{
		if (spriteSepereateLine == null || deckEditWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return 0; }
		
		// Returns the x midpoint of the separator line and the deck editor, e.g. 100 and 300 give
		// 200; returns 0 when either is missing.
		return (spriteSepereateLine.transform.localPosition.x + deckEditWnd.transform.localPosition.x) * 0.5f;
	}

	public void SendSelectedDeckId(int id)
	{
		SendActionManager sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
		if (sendActionManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
		
		// The id must be queued as an argument before Do sends the ClientSelectDeckId packet.
		sendActionManager.AddArgument(id);
		sendActionManager.Do(ClientPacketID.ClientSelectDeckId);
	}
}
