/*
 * Scripts the opening opponent turn of a training stage as a state machine that OnUpdate advances
 * by one handler per frame. Each handler returns early, leaving state unchanged, until its
 * condition holds, so it is simply retried on the next frame. The steps run in order: hide the
 * turn notice and block clicks, show the goal message, queue the turn notice, summon onto map
 * index 23, move from 23 to 16, show the attack range on 15, attack the unit at 15, and complete
 * the turn. The lapse field stores the Time.time at which each timed wait began, and the wait is
 * measured against StartDelay.
 */
using System;

using UnityEngine;

public class Training03Turn01 : TrainingTurn
{
    /// <summary>
    /// Index into the opponent's training cards; the value is converted to a real card id through
    /// trainingManager.GetOpponentCardId.
    /// </summary>
    private enum CardId
    {
        Golem = 0,
    }

    private enum State
    {
        ProcessStartDelay = 0,
        ProcessGoalNotice,
        ProcessStartTurnNotice,
        ProcessEndTurnNotice,
        ProcessSummon,

        ProcessSendMove,
        ProcessMove,

        ProcessShowRangeAttackExplosion, // 공격 명령을 하기 전. 공격범위 표시.
        ProcessSendAttack,
        ProcessAttack,

        ProcessSendTurn,

        /// <summary>
        /// End has no branch in OnUpdate, so once it is reached nothing more runs until OnReset
        /// rewinds the state.
        /// </summary>
        End,
    }

    private const string GameObjectNameChapter = "LabelChapter";
    private const string GameObjectNameGoal = "LabelGoal";

    /// <summary>
    /// Seconds waited, counted from lapse, before the goal notice, before the move and before
    /// completing the turn.
    /// </summary>
    private const float StartDelay = 1.5f;

    /// <summary>
    /// Stamped with Time.time at three separate points, so each wait is measured from its own start
    /// and not from the previous one.
    /// </summary>
    private float lapse;

    private State state;

    private OpponentUnitRangeShower opponentUnitRangeShower;

    protected override void OnInit()
    {
        opponentUnitRangeShower = MonoSingleton<UtilManager>.Instance.FindComponent<OpponentUnitRangeShower>("OpponentUnitRangeShower");
        // If the range shower is missing, the error is logged and the field stays null, which
        // holds OnProcessShowRangeAttackExplosion at its null guard.
        if (opponentUnitRangeShower == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    protected override void OnReset()
    {
        // With no selector the whole reset is skipped, including the rewind of state.
        if (selector == null)
        {
            return;
        }

        selector.Stop();

        // Rewinds to the first step so the script can replay from the start.
        state = State.ProcessStartDelay;
    }

    /// <summary>
    /// Runs exactly one handler per frame, so a state change made by one handler takes effect on
    /// the next frame.
    /// </summary>
    protected override void OnUpdate()
    {
        if (state == State.ProcessStartDelay)
        {
            OnProcessStartDelay();
        }
        else if (state == State.ProcessGoalNotice)
        {
            OnProcessGoalNotice();
        }
        else if (state == State.ProcessStartTurnNotice)
        {
            OnProcessStartTurnNotice();
        }
        else if (state == State.ProcessEndTurnNotice)
        {
            OnProcessEndTurnNotice();
        }
        else if (state == State.ProcessSummon)
        {
            OnProcessSummon();
        }
        else if (state == State.ProcessSendMove)
        {
            OnProcessSendMove();
        }
        else if (state == State.ProcessMove)
        {
            OnProcessMove();
        }
        else if (state == State.ProcessShowRangeAttackExplosion)
        {
            OnProcessShowRangeAttackExplosion();
        }
        else if (state == State.ProcessSendAttack)
        {
            OnProcessSendAttack();
        }
        else if (state == State.ProcessAttack)
        {
            OnProcessAttack();
        }
        else if (state == State.ProcessSendTurn)
        {
            OnProcessSendTurn();
        }
    }

    private void OnProcessStartDelay()
    {
        if (gameWnd == null || gameWnd.TheTurnNoticeWnd == null || gameWnd.TheHandCardWnd == null)
        {
            return;
        }

        if (gameWnd.TheTurnNoticeWnd.IsShow())
        {
            gameWnd.TheTurnNoticeWnd.Hide();
        }

        // Waits until the hand card window is showing; clicks are blocked only from that point on.
        if (!gameWnd.TheHandCardWnd.IsShow())
        {
            return;
        }
        BlockAllClick();

        // Starts the StartDelay wait that OnProcessGoalNotice checks.
        lapse = Time.time;

        state = State.ProcessGoalNotice;
    }

    private void OnProcessGoalNotice()
    {
        if (gameWnd == null || gameWnd.TheTurnNoticeWnd == null)
        {
            return;
        }

        // Example: with lapse at 10.0 and StartDelay at 1.5, the goal box appears on the first
        // frame where Time.time is 11.5 or later.
        if (Time.time - lapse < StartDelay)
        {
            return;
        }

        GameObject theGameObject = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.GoalMessageBox);
        if (theGameObject == null)
        {
            return;
        }
        theGameObject.transform.localPosition = Vector3.zero;
        SetLabel(GameObjectNameChapter, theGameObject.transform, TextType.TrainingWnd_ShowGoalMessage);
        SetLabel(GameObjectNameGoal, theGameObject.transform, TextType.Training03Turn01_OnProcessGoalNotice);

        TweenPosition theTweenPosition = theGameObject.GetComponent<TweenPosition>();
        if (theTweenPosition == null)
        {
            return;
        }
        // The box destroys itself once its TweenPosition duration has elapsed, and the next step
        // waits on IsExistUI rather than on this timer.
        UnityEngine.Object.Destroy(theGameObject, theTweenPosition.duration);

        state = State.ProcessStartTurnNotice;
    }

    private void OnProcessStartTurnNotice()
    {
        if (gameWnd == null || gameWnd.TheTurnNoticeWnd == null)
        {
            return;
        }

        if (IsExistUI())
        {
            return;
        }

        // The turn notice is queued only after IsExistUI reports no tutorial UI, so it does not
        // overlap the goal box.
        gameWnd.TheTurnNoticeWnd.AddTurnNotice(1);

        state = State.ProcessEndTurnNotice;
    }

    private void OnProcessEndTurnNotice()
    {
        if (gameWnd == null || gameWnd.TheTurnNoticeWnd == null || trainingManager == null)
        {
            return;
        }

        // Waits for the turn notice to close before the scripted summon is sent.
        if (gameWnd.TheTurnNoticeWnd.IsShow())
        {
            return;
        }

        // Summons the opponent card at index 0 onto map index 23; OnProcessSummon detects
        // completion by finding a unit at 23.
        Send(trainingManager.GetOpponentCardId((int)CardId.Golem), 23, ClientPacketID.ClientSummon);

        state = State.ProcessSummon;
    }

    private void OnProcessSummon()
    {
        if (unitManager == null)
        {
            return;
        }

        if (unitManager.MapIndex.Find(23) == null)
        {
            return;
        }

        // The summon is seen as landed, so a new StartDelay wait begins before the move.
        lapse = Time.time;

        state = State.ProcessSendMove;
    }

    private void OnProcessSendMove()
    {
        if (unitManager == null)
        {
            return;
        }

        if (Time.time - lapse < StartDelay)
        {
            return;
        }

        // 움직인다.
        Identifier attackerIdentifier = unitManager.MapIndex.Find(23);
        if (attackerIdentifier == null)
        {
            return;
        }

        // Moves the unit found at 23 to map index 16; OnProcessMove then looks for the unit at 16
        // to see whether it has arrived.
        Send(attackerIdentifier.Id, 16, ClientPacketID.ClientMove);

        state = State.ProcessMove;
    }

    private void OnProcessMove()
    {
        if (unitManager == null)
        {
            return;
        }

        // Waits until a unit is present at 16 and its ActionManager reports that no action is
        // running.
        Identifier golemIdentifier = unitManager.MapIndex.Find(16);
        if (golemIdentifier == null)
        {
            return;
        }

        ActionManager theIdentifierActionManager = golemIdentifier.GetComponent<ActionManager>();
        if (theIdentifierActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            // Without an ActionManager the end of the move cannot be observed, so the error is
            // logged and the script moves on instead of waiting.
            state = State.ProcessShowRangeAttackExplosion;
            return;
        }

        if (theIdentifierActionManager.IsAction())
        {
            return;
        }

        state = State.ProcessShowRangeAttackExplosion;
    }

    private void OnProcessShowRangeAttackExplosion()
    {
        if (mapManager == null || opponentUnitRangeShower == null || gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null)
        {
            return;
        }

        if (IsExistUI())
        {
            return;
        }

        // Proceeds only after tile 15 carries the MarkAttack marker.
        if (mapManager.TheMapMarker.GetMarkType(15) != Identifier.Type.MarkAttack)
        {
            return;
        }

        // 공격 범위 표시.
        opponentUnitRangeShower.Do(SendActionTellUnitRange.Type.SelectTile, 15);

        state = State.ProcessSendAttack;
    }

    private void OnProcessSendAttack()
    {
        if (unitManager == null || gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null)
        {
            return;
        }

        // The attacker is taken from 16 and the target from 15; both must be present before the
        // attack is sent.
        Identifier golemIdentifier = unitManager.MapIndex.Find(16);
        if (golemIdentifier == null)
        {
            return;
        }
        Identifier footmanIdentifier = unitManager.MapIndex.Find(15);
        if (footmanIdentifier == null)
        {
            return;
        }

        Send(golemIdentifier.Id, footmanIdentifier.Id, ClientPacketID.ClientAttack);
        
        state = State.ProcessAttack;
    }

    private void OnProcessAttack()
    {
        if (unitManager == null)
        {
            return;
        }

        // The attack counts as finished only when tile 15 becomes empty. If the unit there
        // survives, this step keeps waiting.
        if (!unitManager.MapIndex.IsEmpty(15))
        {
            return;
        }

        // Starts the final StartDelay wait before the turn is handed back.
        lapse = Time.time;

        state = State.ProcessSendTurn;
    }

    private void OnProcessSendTurn()
    {
        if (Time.time - lapse < StartDelay)
        {
            return;
        }

        // Sends turn completion with both arguments set to zero, then stops the script by moving
        // to End.
        Send(0, 0, ClientPacketID.ClientTurnComplete);

        state = State.End;
    }
}
