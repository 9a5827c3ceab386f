/*
 * Shows the detail view for one card: the BookCardWnd panels, a unit info child and, for Unit
 * cards, a range child. OnInit looks up those children and the tweeners on three panels, and
 * subscribes OnClickShow to the card list's click event. A click sets tween targets and plays the
 * card panels forward from the clicked card's position; state then stays Forward, and OnUpdate
 * waits for the card panel tweener to finish before showing the info window and, for Units,
 * sliding in the range panel. SetClose acts only once that wait is over.
 */
using static Identifier;
using UnityEngine;

public class BookUnitWnd : Wnd
{
	private enum State
	{
		None,
		Forward
	}

	private State state;

	private Kind kind;

	private UnitInfoWnd unitInfoWnd;

	private BookCardWnd bookCardWnd;

	private RangeWnd rangeWnd;

	private Tweener panelCardTweener;

	private Tweener panelTokenCardTweener;

	private Tweener panelRangeTweener;

	private UILegacyBack uiLegacyBack;

	public override void SetType()
	{
		base.wndType = WndType.BookUnit;
	}

	/// <summary>
	/// Each lookup returns early on failure, so later fields stay null and the list click event is
	/// never subscribed.
	/// </summary>
	protected override void OnInit()
	{
		unitInfoWnd = (FindChild(WndType.BookUnitInfo) as UnitInfoWnd);
		if (unitInfoWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		bookCardWnd = (FindChild(WndType.BookCard) as BookCardWnd);
		if (bookCardWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		rangeWnd = (FindChild(WndType.BookRange) as RangeWnd);
		if (rangeWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		Transform transform = base.transform.FindChild("BookCardWnd/PanelCard");
		if (transform == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		panelCardTweener = transform.GetComponent<Tweener>();
		if (panelCardTweener == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
		panelCardTweener.OnInit();
		Transform transform2 = base.transform.FindChild("BookCardWnd/PanelTokenCard");
		if (transform2 == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
		panelTokenCardTweener = transform2.GetComponent<Tweener>();
		if (panelTokenCardTweener == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			return;
		}
		panelTokenCardTweener.OnInit();
		Transform transform3 = base.transform.FindChild("RangeWnd/PanelRange");
		if (transform3 == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(8);
			return;
		}
		panelRangeTweener = transform3.GetComponent<Tweener>();
		if (panelRangeTweener == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(9);
			return;
		}
		panelRangeTweener.OnInit();
		BookCardListWnd bookCardListWnd = parentWnd.FindChild(WndType.BookCardList) as BookCardListWnd;
		if (bookCardListWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(10);
			return;
		}
		bookCardListWnd.OnClickEvent += OnClickShow;
		Camera camera = MonoSingleton<UtilManager>.Instance.FindComponent<Camera>("CameraUIBack");
		if (camera == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(11);
			return;
		}
		uiLegacyBack = camera.GetComponentInChildren<UILegacyBack>();
		if (uiLegacyBack == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(12);
		}
	}

	protected override void OnShow()
	{
		ShowChild(WndType.BookCard);
	}

	protected override void OnHide()
	{
		if (uiLegacyBack == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		uiLegacyBack.ChangBackGround(UILegacyBack.BackGroundName.LobbyBack);
		HideChild(WndType.BookCard);
	}

	/// <summary>
	/// Hides info and range and resets the range tween; with state Forward, the next update shows
	/// them again once the card tweener reports finished. A null object only refreshes the info and
	/// range for the new type; otherwise the whole opening animation replays from that object.
	/// </summary>
	public void ReLoad(GameObject theGameObject, Type theType, Kind theKind)
	{
		unitInfoWnd.Hide();
		rangeWnd.Hide();
		panelRangeTweener.TheTweenPosition.ResetToBeginning();
		panelRangeTweener.TheTweenScale.ResetToBeginning();
		kind = theKind;
		state = State.Forward;
		if (theGameObject == null)
		{
			unitInfoWnd.SetUnitInfo(theType);
			rangeWnd.SetAbility(theType);
			return;
		}
		TweenerResetToBeginnig();
		OnClickShow(theGameObject);
		Load(theType, theKind);
	}

	public void TweenerResetToBeginnig()
	{
		if (panelCardTweener == null || panelRangeTweener == null || panelTokenCardTweener == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		panelRangeTweener.TheTweenPosition.ResetToBeginning();
		panelRangeTweener.TheTweenScale.ResetToBeginning();
		panelCardTweener.TheTweenPosition.ResetToBeginning();
		panelCardTweener.TheTweenScale.ResetToBeginning();
		panelTokenCardTweener.TheTweenPosition.ResetToBeginning();
		panelTokenCardTweener.TheTweenScale.ResetToBeginning();
	}

	public void Load(Type theType, Kind theKind)
	{
		unitInfoWnd.SetUnitInfo(theType);
		rangeWnd.SetAbility(theType);
		bookCardWnd.Load(theType, theKind);
	}

	/// <summary>
	/// Kind decides whether the range window is active and whether OnUpdateForward shows it.
	/// </summary>
	private void OnClickShow(GameObject theGameObject)
	{
		if (theGameObject == null || panelCardTweener == null || bookCardWnd == null || uiLegacyBack == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		CardItem component = theGameObject.GetComponent<CardItem>();
		if (component == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		kind = component.TheKind;
		panelTokenCardTweener.TheTweenPosition.to = new Vector3(-410f, 175f, 0f);
		panelCardTweener.TheTweenPosition.to = new Vector3(-670f, 26.78f, 0f);
		if (kind == Kind.Unit)
		{
			rangeWnd.gameObject.SetActive(true);
		}
		else
		{
			rangeWnd.gameObject.SetActive(false);
		}
		panelCardTweener.SetFromPosition(theGameObject.transform.position);
		// The token panel starts where the card panel ends, so it appears to come out of the card.
		panelTokenCardTweener.TheTweenPosition.from = panelCardTweener.TheTweenPosition.to;
		panelCardTweener.TweenPlayForward();
		panelTokenCardTweener.TweenPlayForward();
		state = State.Forward;
	}

	public void SetClose()
	{
		if (unitInfoWnd == null || panelRangeTweener == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		// Closing is ignored while state is Forward, i.e. until the opening animation has
		// finished.
		if (state != 0)
		{
			return;
		}
		state = State.None;
		Hide();
		HideChild(WndType.BookRange);
		HideChild(WndType.BookUnitInfo);
		TweenerResetToBeginnig();
	}

	protected override void OnUpdate()
	{
		if (state != 0 && state == State.Forward)
		{
			OnUpdateForward();
		}
	}

	private void OnUpdateForward()
	{
		if (panelCardTweener == null || panelRangeTweener == null || unitInfoWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
		else
		{
			if (!panelCardTweener.IsFinishedAll())
			{
				return;
			}
			ShowChild(WndType.BookUnitInfo);
			// The range panel starts from the card panel's world position, so it slides out from
			// the card.
			if (kind == Kind.Unit)
			{
				ShowChild(WndType.BookRange);
				panelRangeTweener.SetFromPosition(panelCardTweener.transform.position);
				panelRangeTweener.TweenPlayForward();
			}
			state = State.None;
		}
	}
}
