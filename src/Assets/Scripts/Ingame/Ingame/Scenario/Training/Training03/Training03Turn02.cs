/*
 * Scripts a player-guided training turn as a per-frame state machine: OnUpdate runs the handler
 * for the current state, and each handler returns early until its condition holds, then starts the
 * next step and advances state. Player actions go through controls started by FireControlSummon,
 * FireControlMove, FireControlAttack and FireControlMagic and stored in the controls dictionary by
 * TrainingControl.Type. The step that follows each action waits until that entry exists and its
 * Update returns false. Between the actions, speeches, notices, a mask with an indicator and the
 * goal message box guide the player, and IsExistUI and speechWnd.IsShow serve as the waits.
 */
using UnityEngine;

public class Training03Turn02 : TrainingTurn
{
    private enum State
    {
        ActionTurnNotice,
        ProcessTurnNoticeEnd,
        ProcessEndSpeech01,
        ProcessSummonEnd,
        ProcessMoveEnd,
        ProcessWaitNoticeEnd,
        ProcessAttackEnd,
        ProcessEndSpeech02,
        ProcessWaitBuffNotice,
        ProcessGoalNotice,
        ProcessGoalNoticeEnd,
        ProcessEndSpeech03,
        ProcessMagicEnd,
        End,
    }

    private const string GameObjectNameChapter = "LabelChapter";
    private const string GameObjectNameGoal = "LabelGoal";

    private State state;

    /// <summary>
    /// Shared by the three ShowSpeech calls; each following step waits until IsShow turns false.
    /// </summary>
    private GameTrainingTutorialSpeechWnd speechWnd;
    
    /// <summary>
    /// Queried in OnProcessMoveEnd to wait for the ItemAttack buff.
    /// </summary>
    private BuffManager buffManager;

    protected override void OnInit()
    {
        if (gameWnd == null)
        {
            return;
        }
        // A missing speech window logs code 1 and returns before buffManager is looked up, so both
        // fields stay null.
        speechWnd = gameWnd.TheGameTrainingTutorialWnd.FindChild(WndType.GameTrainingTutorialSpeech) as GameTrainingTutorialSpeechWnd;
        if (speechWnd == null)
        { 
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
        if (buffManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    protected override void OnReset()
    {
        state = State.ActionTurnNotice;
    }

    protected override void OnUpdate()
    {
        if (state == State.ActionTurnNotice)
        {
            OnActionTurnNotice();
        }
        else if (state == State.ProcessTurnNoticeEnd)
        {
            OnProcessTurnNoticeEnd();
        }
        else if (state == State.ProcessEndSpeech01)
        {
            OnProcessEndSpeech01();
        }
        else if (state == State.ProcessSummonEnd)
        {
            OnProcessSummonEnd();
        }
        else if (state == State.ProcessMoveEnd)
        {
            OnProcessMoveEnd();
        }
        else if (state == State.ProcessWaitNoticeEnd)
        {
            OnProcessWaitNoticeEnd();
        }
        else if (state == State.ProcessAttackEnd)
        {
            OnProcessAttackEnd();
        }
        else if (state == State.ProcessEndSpeech02)
        {
            OnProcessEndSpeech02();
        }
        else if (state == State.ProcessWaitBuffNotice)
        {
            OnProcessWaitBuffNotice();
        }
        else if (state == State.ProcessGoalNotice)
        {
            OnProcessGoalNotice();
        }
        else if (state == State.ProcessGoalNoticeEnd)
        {
            OnProcessGoalNoticeEnd();
        }
        else if (state == State.ProcessEndSpeech03)
        {
            OnProcessEndSpeech03();
        }
        else if (state == State.ProcessMagicEnd)
        {
            OnProcessMagicEnd();
        }
    }

    private void OnActionTurnNotice()
    {
        if (selector == null)
        {
            return;
        }
        // Clicks are blocked and the selector and aimer are stopped before the scripted sequence
        // takes over input.
        BlockAllClick();

        selector.Stop();
        selector.StopAimer();

        state = State.ProcessTurnNoticeEnd;
    }

    private void OnProcessTurnNoticeEnd()
    {
        if (gameWnd == null || gameWnd.TheTurnNoticeWnd == null || gameWnd.TheHandCardWnd == null || gameWnd.TheGameTrainingTutorialWnd == null || drawCardWnd == null || speechWnd == null)
        {
            return;
        }

        // Speech 01 starts only when the turn notice is hidden, the hand card window reports
        // IsLastEnd and the draw card window reports IsWait.
        if (gameWnd.TheTurnNoticeWnd.IsShow())
        {
            return;
        }

        if (!gameWnd.TheHandCardWnd.IsLastEnd())
        {
            return;
        }

        if (!drawCardWnd.IsWait())
        {
            return;
        }

        speechWnd.ShowSpeech(GameTrainingTutorialLabelUpdater.Step.Stage03_01);
        state = State.ProcessEndSpeech01;
    }

    private void OnProcessEndSpeech01()
    {
        if (speechWnd == null || gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null)
        {
            return;
        }

        if (speechWnd.IsShow())
        {
            return;
        }

        // Clears tutorial panel children left from the speech, then starts a summon control at map
        // index 12 that is limited to a Biker.
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();

        FireControlSummon(12, Identifier.Type.Biker);

        state = State.ProcessSummonEnd;
    }

    private void OnProcessSummonEnd()
    {
        if (selector == null || unitManager == null)
        {
            return;
        }

        // The control exists only after FireControlSummon has added it. Update returning true
        // means the action is still in progress.
        if (!controls.ContainsKey(TrainingControl.Type.Summon))
        {
            return;
        }

        if (controls[TrainingControl.Type.Summon].Update())
        {
            return;
        }

        // Besides the control finishing, a Biker must actually stand at 12 before the move begins.
        Identifier summonIdentifier = unitManager.MapIndex.Find(12);
        if (summonIdentifier == null)
        {
            return;
        }

        if (summonIdentifier.TheType != Identifier.Type.Biker)
        {
            return;
        }

        if (summonIdentifier.GetComponent<Skill>() != null)
        {
            // The Skill component is removed from the summoned biker before it is moved; Unity
            // completes component destruction at the end of the frame.
            UnityEngine.Object.Destroy(summonIdentifier.GetComponent<Skill>());
        }

        // Starts a move control from 12 to 15.
        FireControlMove(12, 15, false);

        state = State.ProcessMoveEnd;
    }

    private void OnProcessMoveEnd()
    {
        if (unitManager == null || buffManager == null || identifier == null || gameWnd == null)
        {
            return;
        }

        if (!controls.ContainsKey(TrainingControl.Type.Move))
        {
            return;
        }

        if (controls[TrainingControl.Type.Move].Update())
        {
            return;
        }

        // After the move finishes, this step waits until the inherited identifier holds an
        // ItemAttack buff.
        if (!buffManager.IsHaveType(identifier, Buff.Type.ItemAttack))
        {
            return;
        }

        GameObject noticeWnd = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.Notice);
        if (noticeWnd == null)
        {
            return;
        }
        // The notice removes itself when its tween ends, and OnProcessWaitNoticeEnd waits on
        // IsExistUI until it is gone.
        DestroyTweenEnd(noticeWnd);

        UILabel label = noticeWnd.GetComponentInChildren<UILabel>();
        if (label == null)
        {
            return;
        }
        
        label.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.Training03Turn02_OnProcessMoveEnd);
        noticeWnd.transform.localPosition = new Vector3(350f, 80f, 0f);
        
        state = State.ProcessWaitNoticeEnd;
    }

    private void OnProcessWaitNoticeEnd()
    {
        if (IsExistUI())
        {
            return;
        }

        // Starts an attack control that targets map index 16.
        FireControlAttack(16);

        state = State.ProcessAttackEnd;
    }

    private void OnProcessAttackEnd()
    {
        if (unitManager == null || speechWnd == null)
        {
            return;
        }

        if (!controls.ContainsKey(TrainingControl.Type.Attack))
        {
            return;
        }

        if (controls[TrainingControl.Type.Attack].Update())
        {
            return;
        }

        // Both conditions must hold: the attack control has finished and tile 16 is empty. If the
        // target survives, speech 02 is not shown.
        if (!unitManager.MapIndex.IsEmpty(16))
        {
            return;
        }

        speechWnd.ShowSpeech(GameTrainingTutorialLabelUpdater.Step.Stage03_02);
        state = State.ProcessEndSpeech02;
    }

    private void OnProcessEndSpeech02()
    {
        if (speechWnd == null || gameWnd == null)
        {
            return;
        }

        if (speechWnd.IsShow())
        {
            return;
        }

        // Sets up the mask, the notice and the indicator arrow; the next step waits for the player
        // to open the card info of a Biker.
        gameWnd.TheGameTrainingTutorialWnd.CreateMask(new Vector2(70f, 70f), new Vector4(0f, 0f, 400f, 400f));
        CreateNotice(TextType.Training01Turn03_OnProcessEndSpeech01, new Vector2(100f, 210f), false);

        GameObject arrow = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.Indicator);
        if (arrow == null)
        {
            return;
        }

        arrow.transform.localPosition = new Vector2(85f, 130f);

        state = State.ProcessWaitBuffNotice;
    }

    private void OnProcessWaitBuffNotice()
    {
        if (gameWnd == null)
        {
            return;
        }

        if (!gameWnd.TheCardInfoWnd.IsShow())
        {
            return;
        }

        // Card info for any other card type is ignored, and the step keeps waiting.
        if (gameWnd.TheCardInfoWnd.ShowCardType() != Identifier.Type.Biker)
        {
            return;
        }

        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();
        // Both the panel and the mask children are cleared so the mask and arrow from the previous
        // step disappear.
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren();

        GameObject notice = CreateNotice(TextType.Training03Turn02_OnProcessWaitBuffNotice, new Vector2(300f, 150f), true);
        if (notice == null)
        {
            return;
        }
        DestroyTweenEnd(notice);

        GameObject block = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.Block);
        if (block == null)
        {
            return;
        }
        // The block lasts 3 seconds, and the notice removes itself after its tween.
        // OnProcessGoalNotice waits on IsExistUI until both are gone.
        UnityEngine.Object.Destroy(block, 3f);

        state = State.ProcessGoalNotice;
    }

    private void OnProcessGoalNotice()
    {
        if (gameWnd == null || gameWnd.TheCardInfoWnd == null)
        {
            return;
        }

        if (IsExistUI())
        {
            return;
        }

        // Card info is hidden before the goal box is shown.
        gameWnd.TheCardInfoWnd.Hide();

        GameObject theGameObject = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.GoalMessageBox);
        if (theGameObject == null)
        {
            return;
        }
        theGameObject.transform.localPosition = Vector3.zero;
        SetLabel(GameObjectNameChapter, theGameObject.transform, TextType.TrainingWnd_ShowGoalMessage);
        SetLabel(GameObjectNameGoal, theGameObject.transform, TextType.Training03Turn02_OnProcessGoalNotice);

        TweenPosition theTweenPosition = theGameObject.GetComponent<TweenPosition>();
        if (theTweenPosition == null)
        {
            return;
        }
        // As with the notices, the box removes itself after its tween, which lets
        // OnProcessGoalNoticeEnd pass its IsExistUI check.
        UnityEngine.Object.Destroy(theGameObject, theTweenPosition.duration);

        state = State.ProcessGoalNoticeEnd;
    }

    private void OnProcessGoalNoticeEnd()
    {
        if (IsExistUI() || speechWnd == null)
        {
            return;
        }

        speechWnd.ShowSpeech(GameTrainingTutorialLabelUpdater.Step.Stage03_03);
        // Speech 03 is shown together with an Arrow card created at (400, 100).
        CreateCard(Identifier.Type.Arrow, new Vector2(400f, 100f), true);

        state = State.ProcessEndSpeech03;
    }

    private void OnProcessEndSpeech03()
    {
        if (speechWnd == null || gameWnd == null || mapManager == null)
        {
            return;
        }

        if (speechWnd.IsShow())
        {
            return;
        }

        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();

        // The magic control targets the map index that MapManager reports for the opponent leader.
        int opponentLeaderMapIndex = MapManager.GetLeaderMapIndex(Identifier.Team.Opponent);
        FireControlMagic(opponentLeaderMapIndex, Identifier.Type.Arrow);

        state = State.ProcessMagicEnd;
    }

    private void OnProcessMagicEnd()
    {
        if (!controls.ContainsKey(TrainingControl.Type.Magic))
        {
            return;
        }

        if (controls[TrainingControl.Type.Magic].Update())
        {
            return;
        }

        // The turn ends once the magic control finishes; End has no handler, so OnUpdate does
        // nothing afterwards.
        state = State.End;
    }
}
