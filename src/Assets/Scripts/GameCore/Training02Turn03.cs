/*
 * Plays a scripted opponent turn for the second training stage as a one-step-per-frame state
 * machine. OnUpdate calls the handler for the current State, and each handler returns early,
 * staying in that state, until its UI or unit condition holds, then advances. After clearing
 * tutorial UI it waits for the hand window and shows a timed goal box and a turn notice. It then
 * sends summon, move and attack packets for the opponent while polling map indices 23, 21 and 15
 * for the results. The shared lapse timestamp gates both 1.5-second pauses, and the turn ends with
 * a turn-complete packet once index 15 is empty.
 */
using UnityEngine;

/// <summary>
/// 몬스터 대기중. 스피어맨은 적 캡틴 공격. 폭발 범위 알림.
/// </summary>
public class Training02Turn03 : TrainingTurn
{
    private enum State
    {
        ActionDestroyAllUI,
        ProcessStartDelay,
        ProcessGoalNotice,
        ProcessStartTurnNotice,
        ProcessEndTurnNotice,
        ProcessSummon,
        ProcessSendMove,
        ProcessMove,
        ProcessShowRangeAttackExplosion,
        ProcessSendAttack,
        ProcessAttack,
        ProcessSendTurn,
        End
    }

    private enum CardId
    {
        Spearman = 1
    }

    private const string GameObjectNameChapter = "LabelChapter";
    private const string GameObjectNameGoal = "LabelGoal";

    /// <summary>
    /// Seconds to wait after lapse is stamped; for example, if it is stamped at Time.time 10.0, the
    /// next step runs on the first frame at or after 11.5.
    /// </summary>
    private const float StartDelay = 1.5f;

    /// <summary>
    /// Time.time stamp shared by two waits: it is set before the goal notice and set again once the
    /// summoned unit appears.
    /// </summary>
    private float lapse;

    /// <summary>
    /// OnReset sets this back so the turn can be replayed from the start; End has no branch in
    /// OnUpdate, so reaching it stops all work.
    /// </summary>
    private State state = State.ActionDestroyAllUI;

    private OpponentUnitRangeShower opponentUnitRangeShower;

    protected override void OnInit()
    {
        // Looked up once; the range-display step checks it for null before use.
        opponentUnitRangeShower = MonoSingleton<UtilManager>.Instance.FindComponent<OpponentUnitRangeShower>("OpponentUnitRangeShower");
        if (null == opponentUnitRangeShower)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    protected override void OnReset()
    {
        state = State.ActionDestroyAllUI;
    }

    protected override void OnUpdate()
    {
        if (State.ActionDestroyAllUI == state)
        {
            OnActionDestroyAllUI();
        }
        else if (State.ProcessStartDelay == state)
        {
            OnProcessStartDelay();
        }
        else if (State.ProcessGoalNotice == state)
        {
            OnProcessGoalNotice();
        }
        else if (State.ProcessStartTurnNotice == state)
        {
            OnProcessStartTurnNotice();
        }
        else if (State.ProcessEndTurnNotice == state)
        {
            OnProcessEndTurnNotice();
        }
        else if (State.ProcessSummon == state)
        {
            OnProcessSummon();
        }
        else if (State.ProcessSendMove == state)
        {
            OnProcessSendMove();
        }
        else if (State.ProcessMove == state)
        {
            OnProcessMove();
        }
        else if (State.ProcessShowRangeAttackExplosion == state)
        {
            OnProcessShowRangeAttackExplosion();
        }
        else if (State.ProcessSendAttack == state)
        {
            OnProcessSendAttack();
        }
        else if (State.ProcessAttack == state)
        {
            OnProcessAttack();
        }
        else if (State.ProcessSendTurn == state)
        {
            OnProcessSendTurn();
        }
    }

    /// <summary>
    /// Clears tutorial masks and panel children and turns off the turn-complete effect so no
    /// overlay from earlier steps stays on screen; it retries each frame until all three windows
    /// exist.
    /// </summary>
    private void OnActionDestroyAllUI()
    {
        if (null == gameWnd || null == gameWnd.TheGameTrainingTutorialWnd || null == turnCompleteWnd)
        {
            return;
        }

        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren();
        turnCompleteWnd.OnEffect(false);
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();

        state = State.ProcessStartDelay;
    }

    private void OnProcessStartDelay()
    {
        if (null == gameWnd || null == gameWnd.TheTurnNoticeWnd || null == gameWnd.TheHandCardWnd)
        {
            return;
        }

        // A still-visible turn notice is hidden, but the step only advances once the hand card
        // window is shown.
        if (gameWnd.TheTurnNoticeWnd.IsShow())
        {
            gameWnd.TheTurnNoticeWnd.Hide();
        }

        if (false == gameWnd.TheHandCardWnd.IsShow())
        {
            return;
        }

        // Clicks stay blocked for the whole scripted turn, and the delay timer starts here, not
        // when the hand window first appeared.
        BlockAllClick();
        lapse = Time.time;

        state = State.ProcessGoalNotice;
    }

    private void OnProcessGoalNotice()
    {
        if (null == gameWnd || null == gameWnd.TheTurnNoticeWnd)
        {
            return;
        }

        if (Time.time - lapse < StartDelay)
        {
            return;
        }

        // The goal box is created at the panel centre and destroyed after its own TweenPosition
        // duration, so its lifetime follows the prefab's animation.
        GameObject gameObject = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.GoalMessageBox);
        if (null == gameObject)
        {
            return;
        }

        gameObject.transform.localPosition = Vector3.zero;

        SetLabel(GameObjectNameChapter, gameObject.transform, TextType.TrainingWnd_ShowGoalMessage);
        SetLabel(GameObjectNameGoal, gameObject.transform, TextType.Training02Turn03_OnProcessGoalNotice);

        TweenPosition tweenPosition = gameObject.GetComponent<TweenPosition>();
        if (null == tweenPosition)
        {
            return;
        }

        Object.Destroy(gameObject, tweenPosition.duration);

        state = State.ProcessStartTurnNotice;
    }

    private void OnProcessStartTurnNotice()
    {
        if (null == gameWnd || null == gameWnd.TheTurnNoticeWnd)
        {
            return;
        }

        // Waits until IsExistUI returns false, then queues the turn notice.
        if (IsExistUI())
        {
            return;
        }

        gameWnd.TheTurnNoticeWnd.AddTurnNotice(1);
        state = State.ProcessEndTurnNotice;
    }

    private void OnProcessEndTurnNotice()
    {
        if (null == gameWnd || null == gameWnd.TheTurnNoticeWnd || null == trainingManager)
        {
            return;
        }

        // Once the notice has closed, requests a ClientSummon at map index 23 of the card that
        // GetOpponentCardId(1) returns; the next state waits until a unit shows up there.
        if (gameWnd.TheTurnNoticeWnd.IsShow())
        {
            return;
        }

        Send(trainingManager.GetOpponentCardId(1), 23, ClientPacketID.ClientSummon);
        state = State.ProcessSummon;
    }

    private void OnProcessSummon()
    {
        if (null == unitManager)
        {
            return;
        }

        // Polls until the summon has produced a unit at index 23, then restarts lapse so the move
        // waits another 1.5 seconds.
        if (null == unitManager.MapIndex.Find(23))
        {
            return;
        }

        lapse = Time.time;
        state = State.ProcessSendMove;
    }

    private void OnProcessSendMove()
    {
        if (null == unitManager)
        {
            return;
        }

        if (Time.time - lapse < StartDelay)
        {
            return;
        }

        Identifier identifier = unitManager.MapIndex.Find(23);
        if (null == identifier)
        {
            return;
        }

        // Moves the summoned unit, addressed by its Id, from index 23 to 21; the next step looks
        // for it at 21.
        Send(identifier.Id, 21, ClientPacketID.ClientMove);
        state = State.ProcessMove;
    }

    private void OnProcessMove()
    {
        if (null == unitManager)
        {
            return;
        }

        // Until the move lands, index 21 is empty and the step waits; after that it waits for the
        // unit's ActionManager to stop acting.
        Identifier identifier = unitManager.MapIndex.Find(21);
        if (null == identifier)
        {
            return;
        }

        ActionManager actionManager = identifier.GetComponent<ActionManager>();
        if (null == actionManager)
        {
            // A unit without an ActionManager can't be polled, so the error is logged and the
            // sequence moves on instead of waiting.
            MonoSingleton<CLog>.Instance.ErrorLog();
            state = State.ProcessShowRangeAttackExplosion;
            return;
        }

        if (actionManager.IsAction())
        {
            return;
        }

        state = State.ProcessShowRangeAttackExplosion;
    }

    private void OnProcessShowRangeAttackExplosion()
    {
        if (null == mapManager || null == opponentUnitRangeShower || null == gameWnd || null == gameWnd.TheGameTrainingTutorialWnd)
        {
            return;
        }

        if (IsExistUI())
        {
            return;
        }

        // Shows the explosion range only after the map marker has flagged index 15 as an attack
        // mark; any other mark type keeps the step waiting.
        if (Identifier.Type.MarkAttack != mapManager.TheMapMarker.GetMarkType(15))
        {
            return;
        }

        opponentUnitRangeShower.Do(SendActionTellUnitRange.Type.SelectTile, 15);
        state = State.ProcessSendAttack;
    }

    private void OnProcessSendAttack()
    {
        if (null == unitManager || null == gameWnd || null == gameWnd.TheGameTrainingTutorialWnd)
        {
            return;
        }

        Identifier from = unitManager.MapIndex.Find(21);
        if (null == from)
        {
            return;
        }

        Identifier to = unitManager.MapIndex.Find(15);
        if (null == to)
        {
            return;
        }

        // Sends the attack with the unit Ids found at both indices, not the indices themselves; if
        // either index is empty the step waits.
        Send(from.Id, to.Id, ClientPacketID.ClientAttack);
        state = State.ProcessAttack;
    }

    private void OnProcessAttack()
    {
        if (null == unitManager)
        {
            return;
        }

        Identifier identifier = unitManager.MapIndex.Find(15);
        if (null == identifier)
        {
            return;
        }

        ActionManager actionManager = identifier.GetComponent<ActionManager>();
        // Advances once the target at index 15 starts its Damage action.
        if (false == actionManager.IsAction(ActionType.Damage))
        {
            return;
        }

        state = State.ProcessSendTurn;
    }

    private void OnProcessSendTurn()
    {
        if (null == unitManager)
        {
            return;
        }

        // Waits until the target has left index 15 before ending the turn with a
        // ClientTurnComplete whose two arguments are 0.
        if (false == unitManager.MapIndex.IsEmpty(15))
        {
            return;
        }

        Send(0, 0, ClientPacketID.ClientTurnComplete);
        state = State.End;
    }
}
