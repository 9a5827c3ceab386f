/*
 * Runs the turn-complete button. Pressing it slides the button away, then waits over later frames
 * for the player's field units to stop acting and magic to stop firing before sending the
 * turn-complete packet. OnInit resolves the managers and child windows the other methods use, and
 * most later methods null-check those fields and do nothing when a lookup failed. OnClick sets
 * ActionCheck, OnUpdate takes a snapshot of busy units and then polls it in ProcessWaitEnd until
 * the units finish or WaitTime passes. A TurnCompleteTwinkle on the same button is started and
 * stopped as OperatingButton slides the button in or out.
 */
using System.Collections.Generic;
using UnityEngine;

public class TurnCompleteWnd : Wnd
{
    private const string ButtonNameTurnComplete = "ButtonTurnComplete";

    /// <summary>
    /// Upper bound in seconds on the wait; e.g. a snapshot taken at 100 s is sent on the first
    /// frame at or after 105.5 s, even if a unit is still acting.
    /// </summary>
    private const float WaitTime = 5.5f;

    /// <summary>
    /// None is idle, ActionCheck takes the snapshot on the next update, and ProcessWaitEnd polls it
    /// until Send runs.
    /// </summary>
    public enum State
    {
        None        = 0,
        ActionCheck = 1,
        ProcessWaitEnd  = 2,
    }

    /// <summary>
    /// Set by OperatingButton and read when the slide tween finishes, to decide whether the button
    /// becomes clickable again.
    /// </summary>
    private bool            hide       = false;
    private float           lapse      = 0.0f;
    private TweenPosition   tweenPosition = null;
    private BoxCollider     boxCollider   = null;
    private State           state         = State.None;
    private Selector        selector      = null;
    private TurnManager     turnManager   = null;
    private UnitManager     unitManager   = null;
    private SendActionManager sendActionManager = null;
    private NoticeWnd       noticeWnd = null;
    private DisableFrameWnd disableFrameWnd = null;
    private TimeWnd         timeWnd = null;
    private UserManager     userManager = null;
    private StageManager    stageManager = null;

    /// <summary>
    /// Snapshot entries still busy; entries are only removed while waiting, so one that stops and
    /// then starts again is not waited on again.
    /// </summary>
    private List<Identifier> ongoingIdentifiers = new List<Identifier>();
	private TurnCompleteTwinkle turnCompleteTwinkle = new TurnCompleteTwinkle();

    public TurnCompleteWnd() : base()
	{
	}

	public override void SetType()
	{
		wndType = WndType.TurnComplete;
	}

	protected override void OnInit()
	{
        // Each lookup returns early on failure and leaves every later field null; the null checks
        // in the other methods then turn those methods into no-ops.
        selector = MonoSingleton<UtilManager>.Instance.FindComponent<Selector>("Selector");
        if (selector == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
        if (turnManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        GameWnd gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        noticeWnd = gameWnd.FindChild(WndType.Notice) as NoticeWnd;
        if (noticeWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        disableFrameWnd = gameWnd.FindChild(WndType.DisableFrame) as DisableFrameWnd;
        if (disableFrameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        timeWnd = gameWnd.FindChild(WndType.Time) as TimeWnd;
        if (timeWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(10);
            return;
        }

        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if (stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(11);
            return;
        }

        tweenPosition = MonoSingleton<UtilManager>.Instance.GetChild<TweenPosition>(ButtonNameTurnComplete, transform);
        if (tweenPosition == null)
        {
            return;
        }
        // The tween calls TweenPositionEnd on this object whenever a slide finishes.
        tweenPosition.eventReceiver = gameObject;
        tweenPosition.callWhenFinished = "TweenPositionEnd";

        boxCollider = tweenPosition.GetComponent<BoxCollider>();
        if (boxCollider == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(11);
            return;
        }

        InitUILabelSetter();
        // The button starts unclickable until OnShow or a finished forward slide enables it.
        SetEnableCollider(false);

		turnCompleteTwinkle.Init(transform);
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);

        uiLabelSetter.AddLabelPathAndTextType("ButtonTurnComplete/Label", TextType.TurnCompleteWnd_InitUILabelSetter01);

        uiLabelSetter.SetUILabelText();
    }

    private void SetEnableCollider(bool value)
    {
        if (boxCollider == null)
        {
            return;
        }
        boxCollider.enabled = value;
    }

    void TweenPositionEnd(UITweener tweener)
    {
        // After a forward slide hide is false, so the collider is enabled again; after a reverse
        // slide it stays off.
        SetEnableCollider(!hide);
    }

    protected override void OnShow()
    {
        if (tweenPosition == null || 
            userManager == null ||
            stageManager == null)
        {
            return;
        }

        // Challenge games have no turn-complete button, so the window hides itself.
        if (stageManager.TheGameType == StageManager.GameType.TypeChallenge)
        {
            Hide();

            return;
        }

        SetEnableCollider(true);
        SetEnableButton(true);

        // Stops any running tween and snaps the button back to its start position before showing
        // it, with the effect hidden.
        tweenPosition.enabled = false;
        tweenPosition.tweenFactor = 0.0f;
        tweenPosition.value = tweenPosition.from;

        OnEffect(false);
    }

    public void OnEffect(bool active)
    {
		turnCompleteTwinkle.OnEffect(active);
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        if (buttonName.Equals(ButtonNameTurnComplete))
        {
            if (selector == null || 
                boxCollider == null ||
                disableFrameWnd == null)
            {
                return;
            }

            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

            selector.StopAimer();
            // Disabling the collider and the input frame blocks further presses so this press is
            // handled once.
            boxCollider.enabled = false;
            disableFrameWnd.OperatingDisable(true);
            OperatingButton(true);

            // The check itself runs on the next OnUpdate.
            state = State.ActionCheck;
        }
    }

    public void OperatingButton(bool theHide)
    {
        if (tweenPosition == null)
        {
            return;
        }

        hide = theHide;
        if (hide)
        {
            // Already at the start position, so no reverse slide plays and the twinkle is not
            // stopped.
            if (MonoSingleton<UtilManager>.Instance.IsEqual(tweenPosition.transform.position, tweenPosition.from))
            {
                return;
            }
            tweenPosition.enabled = true;
            tweenPosition.delay = 0.0f;
            tweenPosition.PlayReverse();
			turnCompleteTwinkle.Do(false);
        }
        else
        {
            tweenPosition.enabled = true;
            tweenPosition.tweenFactor = 0.0f;
            // Slides in after 2 s and starts the twinkle timer; the collider is enabled again only
            // when this tween ends.
            tweenPosition.delay = 2.0f;
            tweenPosition.PlayForward();
			turnCompleteTwinkle.Do(true);
        }
    }

    public void SetEnableButton(bool enable)
    {
        if (tweenPosition == null)
        {
            return;
        }

        UIButton uibutton = tweenPosition.GetComponent<UIButton>();
        if (uibutton == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        uibutton.enabled = enable;

        UIButtonScale uibuttonScale = tweenPosition.GetComponent<UIButtonScale>();
        if (uibuttonScale == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        uibuttonScale.enabled = enable;
    }

    protected override void OnUpdate()
    {
        if (state == State.ActionCheck)
        {
            OnActionCheck();
        }
        else if (state == State.ProcessWaitEnd)
        {
            OnProcessWaitEnd();
        }

        // The twinkle is updated every frame, whatever the state.
        UpdateTurnCompleteTwinkle();
    }

    private void OnActionCheck()
    {
        if (turnManager == null || 
            unitManager == null)
        {
            return;
        }
        
        // If the turn has already passed to the other team, nothing is sent and the state returns
        // to idle.
        if (turnManager.ActiveTeam != Identifier.Team.My)
        {
            state = State.None;
            return;
        }

        ongoingIdentifiers.Clear();

        // Walks every registered identifier and keeps only the Unit or Magic kinds in the Field
        // state.
        Dictionary<int, Identifier>.Enumerator enumerator = unitManager.Id.GetIdentifiers();
        while (enumerator.MoveNext())
        {
            Identifier identifier = enumerator.Current.Value;
            if (identifier == null)
            {
                continue;
            }

            if (identifier.TheState != Identifier.State.Field)
            {
                continue;
            }

            if (identifier.TheKind != Identifier.Kind.Unit && 
                identifier.TheKind != Identifier.Kind.Magic)
            {
                continue;
            }

            ongoingIdentifiers.Add(identifier);
        }

        // The WaitTime clock starts at the snapshot, not at the click.
        lapse = Time.time;
        state = State.ProcessWaitEnd;
    }

    private bool IsActionUnit(Identifier identifier)
    {
        ActionManager actionManager = identifier.GetComponent<ActionManager>();
        if (actionManager == null)
        {
            return false;
        }

        return actionManager.IsAction();
    }

    private bool IsFiringMagic(Identifier identifier)
    {
        Magic magic = identifier.GetComponent<Magic>();
        if (magic == null)
        {
            return false;
        }

        return magic.IsFiring();
    }

    private void OnProcessWaitEnd()
    {
        if (Time.time - lapse < WaitTime)
        {
            // Drops units that have stopped acting and magic that has stopped firing; a missing
            // ActionManager or Magic component counts as finished.
            ongoingIdentifiers.RemoveAll(x => (x.TheKind == Identifier.Kind.Unit && !IsActionUnit(x)));
            ongoingIdentifiers.RemoveAll(x => (x.TheKind == Identifier.Kind.Magic && !IsFiringMagic(x)));
            // Any remaining entry keeps the state in ProcessWaitEnd; once the list is empty or
            // WaitTime has passed, Send runs and the state returns to None.
            if (ongoingIdentifiers.Count != 0)
            {
                return;
            }
        }
        
        Send();

        state = State.None;
    }

    void Send()
    {
        if (turnManager == null || 
            sendActionManager == null ||
            noticeWnd == null ||
            timeWnd == null)
        {
            return;
        }

        // The turn is checked again because it may have changed during the wait; if it did, a
        // notice text is shown instead of sending the packet.
        if (turnManager.ActiveTeam == Identifier.Team.My)
        {
            sendActionManager.Do(ClientPacketID.ClientTurnComplete);
        }
        else
        {
            noticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.SummonChecker_Do01), 25);
        }
    }

    private void UpdateTurnCompleteTwinkle()
    {
        if (stageManager == null ||
            turnCompleteTwinkle == null)
        {
            return;
        }

        // The twinkle cycle only runs in normal, AI and friendly-match games.
        if (stageManager.TheGameType != StageManager.GameType.TypeNormal &&
            stageManager.TheGameType != StageManager.GameType.TypeAI &&
            stageManager.TheGameType != StageManager.GameType.TypeFriendlyMatch)
        {
            return;
        }

        turnCompleteTwinkle.OnUpdate();
    }
}
