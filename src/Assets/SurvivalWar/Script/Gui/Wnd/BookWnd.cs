/*
 * Root book screen holding the card list and the unit detail view. The back button closes the
 * detail view back to the list, or leaves for the lobby when no detail view is active. Load
 * records the shown card type, and IsTry reports whether a try-mode game is under way with a card
 * recorded; OnShow then only shows the list again instead of resetting it and hiding the detail
 * view.
 */
using static Identifier;
using UnityEngine;

public class BookWnd : Wnd
{
	public enum ViewType
	{
		BookCardListDefault,
		BookUnitDefault
	}

	private const string ButtonNameBack = "ButtonBack";

	private Type identifierType;

	private StageManager stageManager;

	private BookCardListWnd bookCardListWnd;

	private BookUnitWnd bookUnitWnd;

	private UIUnitMaker uiUnitMaker;

	public override void SetType()
	{
		base.wndType = WndType.Book;
	}

	protected override void OnInit()
	{
		base.backButtonName = "backButton";
		stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
		if (stageManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		bookCardListWnd = (FindChild(WndType.BookCardList) as BookCardListWnd);
		if (bookCardListWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		bookUnitWnd = (FindChild(WndType.BookUnit) as BookUnitWnd);
		if (bookUnitWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		uiUnitMaker = MonoSingleton<UtilManager>.Instance.FindComponent<UIUnitMaker>("UIUnitMaker");
		if (uiUnitMaker == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		// identifierType is set to None only after every lookup succeeded; an early return skips
		// the labels as well.
		InitUILabelSetter();
		identifierType = Type.None;
	}

	protected override void InitUILabelSetter()
	{
		uiLabelSetter.Init(base.transform);
		uiLabelSetter.AddLabelPathAndTextType("LabelBook", TextType.BookWnd_InitUILabelSetter01);
		uiLabelSetter.AddLabelPathAndTextType("BookCardListWnd/ButtonTabAll/LabelAll", TextType.BookWnd_InitUILabelSetter02);
		uiLabelSetter.AddLabelPathAndTextType("BookUnitWnd/UnitInfoWnd/ButtonTry/LabelSkill", TextType.BookWnd_InitUILabelSetter03);
		uiLabelSetter.AddLabelPathAndTextType("BookUnitWnd/RangeWnd/PanelRange/Skill/LabelSkill", TextType.BookWnd_InitUILabelSetter04);
		uiLabelSetter.AddLabelPathAndTextType("BookUnitWnd/RangeWnd/PanelRange/Skill/LabelRangeBack", TextType.BookWnd_InitUILabelSetter05);
		uiLabelSetter.AddLabelPathAndTextType("BookUnitWnd/RangeWnd/PanelRange/SkillExplosion/LabelSkillExplosionBack", TextType.BookWnd_InitUILabelSetter06);
		uiLabelSetter.AddLabelPathAndTextType("BookCardListWnd/ButtonTabUnit/LabelUnit", TextType.BookWnd_InitUILabelSetter07);
		uiLabelSetter.AddLabelPathAndTextType("BookCardListWnd/ButtonTabMagic/LabelMagic", TextType.BookWnd_InitUILabelSetter08);
		uiLabelSetter.SetUILabelText();
	}

	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		if (buttonName.Equals("ButtonBack") || buttonName.Equals(backButtonName))
		{
			if (bookUnitWnd == null || stageManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				return;
			}
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
			// Clearing the recorded type makes IsTry false until the next Load.
			identifierType = Type.None;
			// An inactive detail view means the list is already showing, so back leaves the book.
			if (!bookUnitWnd.isActiveAndEnabled)
			{
				Change(wndType, WndType.Lobby);
				return;
			}
			bookUnitWnd.SetClose();
			ShowChild(WndType.BookCardList);
		}
	}

	protected override void OnShow()
	{
		if (uiUnitMaker == null || bookCardListWnd == null || stageManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
		else if (IsTry())
		{
			ShowChild(WndType.BookCardList);
		}
		else
		{
			ShowChild(WndType.BookCardList);
			HideChild(WndType.BookUnit);
			uiUnitMaker.ShowUIFront(true);
			bookCardListWnd.Reset();
			MonoSingleton<GA>.Instance.LogScreen("Book");
		}
	}

	public bool IsTry()
	{
		// True only for TypeTry games with a card type recorded by Load; IsTry reads stageManager
		// without a null check, while OnShow tests it for null first.
		if (stageManager.TheGameType != StageManager.GameType.TypeTry)
		{
			return false;
		}
		if (identifierType == Type.None)
		{
			return false;
		}
		return true;
	}

	public void Load(Type type, Kind kind)
	{
		if (bookUnitWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		// The type is stored before loading so IsTry can later tell that a card was opened.
		identifierType = type;
		bookUnitWnd.Load(identifierType, kind);
	}
}
