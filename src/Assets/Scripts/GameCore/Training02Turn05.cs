/*
 * Runs the closing turn of the second training stage. After clearing tutorial UI and waiting for
 * the hand window, it shows the goal box after a 1.5-second delay, then a turn notice and a
 * speech, and finally sends a surrender request of the Skip type. Each handler polled by OnUpdate
 * stays in its state by returning early until its condition holds, and End stops all work.
 */
using UnityEngine;

/// <summary>
/// 목표 알림, 스피치 후 턴 넘김.
/// </summary>
public class Training02Turn05 : TrainingTurn
{
    private enum State
    {
        ActionDestroyAllUI,
        ProcessStartDelay,
        ProcessGoalNotice,
        ProcessStartTurnNotice,
        ProcessEndTurnNotice,
        ProcessEndSpeech01,
        End
    }

    private enum CardId
    {
        Spearman = 0
    }

    private const string GameObjectNameChapter = "LabelChapter";
    private const string GameObjectNameGoal = "LabelGoal";

    private const float StartDelay = 1.5f;

    /// <summary>
    /// Set when clicks are blocked; the goal box appears on the first frame at least StartDelay
    /// later, so a stamp at 4.0 shows it at 5.5 or after.
    /// </summary>
    private float lapse;

    private State state = State.ActionDestroyAllUI;
    /// <summary>
    /// Looked up from the tutorial window in OnInit and checked for null before each use.
    /// </summary>
    private GameTrainingTutorialSpeechWnd speechWnd;

    protected override void OnInit()
    {
        if (null == gameWnd)
        {
            return;
        }

        speechWnd = gameWnd.TheGameTrainingTutorialWnd.FindChild(WndType.GameTrainingTutorialSpeech) as GameTrainingTutorialSpeechWnd;
        if (null == speechWnd)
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
        else if (State.ProcessEndSpeech01 == state)
        {
            OnProcessEndSpeech01();
        }
    }

    private void OnActionDestroyAllUI()
    {
        if (null == gameWnd || null == gameWnd.TheGameTrainingTutorialWnd || null == turnCompleteWnd)
        {
            return;
        }

        // Removes masks and panel children left on screen and turns off the turn-complete effect
        // before the turn starts.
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

        if (gameWnd.TheTurnNoticeWnd.IsShow())
        {
            gameWnd.TheTurnNoticeWnd.Hide();
        }

        // Hides a still-visible turn notice but doesn't go on until the hand card window is shown.
        if (false == gameWnd.TheHandCardWnd.IsShow())
        {
            return;
        }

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

        GameObject gameObject = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.GoalMessageBox);
        if (null == gameObject)
        {
            return;
        }

        gameObject.transform.localPosition = Vector3.zero;

        SetLabel(GameObjectNameChapter, gameObject.transform, TextType.TrainingWnd_ShowGoalMessage);
        SetLabel(GameObjectNameGoal, gameObject.transform, TextType.Training02Turn05_OnProcessGoalNotice);

        TweenPosition tweenPosition = gameObject.GetComponent<TweenPosition>();
        if (null == tweenPosition)
        {
            return;
        }

        // The goal box destroys itself after its TweenPosition duration; if it has no tween, the
        // state doesn't advance.
        Object.Destroy(gameObject, tweenPosition.duration);
        state = State.ProcessStartTurnNotice;
    }

    private void OnProcessStartTurnNotice()
    {
        if (null == gameWnd || null == gameWnd.TheTurnNoticeWnd)
        {
            return;
        }

        // The turn notice is queued only once IsExistUI returns false.
        if (IsExistUI())
        {
            return;
        }

        gameWnd.TheTurnNoticeWnd.AddTurnNotice(1);
        state = State.ProcessEndTurnNotice;
    }

    private void OnProcessEndTurnNotice()
    {
        if (null == gameWnd || null == gameWnd.TheTurnNoticeWnd || null == speechWnd)
        {
            return;
        }

        if (gameWnd.TheTurnNoticeWnd.IsShow())
        {
            return;
        }

        // The speech starts only after the turn notice has closed, and the next step waits for the
        // speech to close too.
        speechWnd.ShowSpeech(GameTrainingTutorialLabelUpdater.Step.Stage02_05);
        state = State.ProcessEndSpeech01;
    }

    private void OnProcessEndSpeech01()
    {
        if (null == speechWnd)
        {
            return;
        }

        if (speechWnd.IsShow())
        {
            return;
        }

        // The surrender request is what closes this turn; moving to End makes sure it is sent
        // once.
        Send();
        state = State.End;
    }

    /// <summary>
    /// Queues the Skip surrender type and then true as arguments, in that order, before Do issues
    /// ClientSurrender; nothing is sent if sendActionManager is null.
    /// </summary>
    private void Send()
    {
        if (null == sendActionManager)
        {
            return;
        }

        sendActionManager.AddArgument(SendActionSurrender.SurrenderType.Skip);
        sendActionManager.AddArgument(true);
        sendActionManager.Do(ClientPacketID.ClientSurrender);
    }
}
