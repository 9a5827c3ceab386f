/*
 * Runs the player's scripted turn of the second training stage as a per-frame state machine whose
 * handlers return early until their condition holds. It blocks clicks and stops the selector,
 * waits for the turn notice, hand cards and draw window to settle, then shows a speech with a
 * range explainer. After that speech closes it drives three TrainingControl steps in order: summon
 * at 12, move from 12 to 14, and attack 21. Each step is polled through the controls dictionary,
 * and once index 21 is empty a second speech is shown. It finishes by highlighting and enabling
 * the turn-complete button for the player.
 */
using UnityEngine;

/// <summary>
/// 드래곤 대기중. 터렛 캡틴 소환. 소환 후 3칸 전진. 마나 소진, 터렛 캡틴 공격. 스피치 종료.
/// </summary>
public class Training02Turn04 : TrainingTurn
{
    private enum State
    {
        ActionTurnNotice,
        ProcessTurnNoticeEnd,
        ProcessEndSpeech01,
        ProcessSummonEndTurretCaptain,
        ProcessMoveEndTurretCaptain,
        ProcessAttackEndTurretCaptain,
        ProcessEndSpeech02,
        End
    }

    private const string GameObjectNameShort = "RangeShort";
    private const string GameObjectNameLong = "RangeLong";
    private const string GameObjectNameTitle = "LabelTitle";
    private const string GameObjectNameRange = "LabelRange";
    private const string GameObjectNameHalfAttack = "SpriteOrange/LabelHalfAttack";

    private State state = State.ActionTurnNotice;
    /// <summary>
    /// Found once in OnInit; each handler that uses it checks it for null first.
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
        state = State.ActionTurnNotice;
    }

    protected override void OnUpdate()
    {
        if (State.ActionTurnNotice == state)
        {
            OnActionTurnNotice();
        }
        else if (State.ProcessTurnNoticeEnd == state)
        {
            OnProcessTurnNoticeEnd();
        }
        else if (State.ProcessEndSpeech01 == state)
        {
            OnProcessEndSpeech01();
        }
        else if (State.ProcessSummonEndTurretCaptain == state)
        {
            OnProcessSummonEndTurretCaptain();
        }
        else if (State.ProcessMoveEndTurretCaptain == state)
        {
            OnProcessMoveEndTurretCaptain();
        }
        else if (State.ProcessAttackEndTurretCaptain == state)
        {
            OnProcessAttackEndTurretCaptain();
        }
        else if (State.ProcessEndSpeech02 == state)
        {
            OnProcessEndSpeech02();
        }
    }

    private void OnActionTurnNotice()
    {
        if (null == selector)
        {
            return;
        }

        // Input is blocked and the selector and aimer are stopped in a single frame, before the
        // turn starts waiting on the UI.
        BlockAllClick();

        selector.Stop();
        selector.StopAimer();

        state = State.ProcessTurnNoticeEnd;
    }

    private void OnProcessTurnNoticeEnd()
    {
        if (null == gameWnd || null == gameWnd.TheTurnNoticeWnd || null == gameWnd.TheHandCardWnd || null == gameWnd.TheGameTrainingTutorialWnd || null == drawCardWnd || null == speechWnd)
        {
            return;
        }

        // Three gates must all pass in the same frame: the turn notice is hidden, the hand window
        // reports IsLastEnd, and the draw window reports IsWait.
        if (gameWnd.TheTurnNoticeWnd.IsShow())
        {
            return;
        }

        if (false == gameWnd.TheHandCardWnd.IsLastEnd())
        {
            return;
        }

        if (false == drawCardWnd.IsWait())
        {
            return;
        }

        speechWnd.ShowSpeech(GameTrainingTutorialLabelUpdater.Step.Stage02_03);

        // The range explainer is placed 400 units right of the panel centre and then labelled by
        // SetLabels.
        GameObject gameObject = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.Range);
        if (null == gameObject)
        {
            return;
        }

        gameObject.transform.localPosition = new Vector2(400.0f, 0.0f);
        SetLabels(gameObject.transform);

        state = State.ProcessEndSpeech01;
    }

    /// <summary>
    /// Labels each direct child of the range prefab. Every child gets the half-attack and title
    /// labels, and the range label text depends on whether the child is named RangeShort or
    /// RangeLong; a child with any other name gets no range label from here.
    /// </summary>
    private void SetLabels(Transform theTransform)
    {
        if (null == theTransform)
        {
            return;
        }

        foreach (Transform transform in theTransform)
        {
            SetLabel(GameObjectNameHalfAttack, transform, TextType.RangeWnd_CreateItem01);

            if (transform.gameObject.name == GameObjectNameShort)
            {
                SetLabel(GameObjectNameRange, transform, TextType.BookInfoLabelAndSpriteSetter_SetRangeLabel01);
            }
            else if (transform.gameObject.name == GameObjectNameLong)
            {
                SetLabel(GameObjectNameRange, transform, TextType.BookInfoLabelAndSpriteSetter_SetRangeLabel02);
            }

            SetLabel(GameObjectNameTitle, transform, TextType.LoadingTipWnd_SetLabels_Tip09_02);
        }
    }

    private void OnProcessEndSpeech01()
    {
        if (null == speechWnd || null == gameWnd || null == gameWnd.TheGameTrainingTutorialWnd)
        {
            return;
        }

        if (speechWnd.IsShow())
        {
            return;
        }

        // Once the first speech is closed, clears the range explainer and then starts the scripted
        // turret captain summon at index 12.
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();

        FireControlSummon(12, Identifier.Type.TurretCaptain);
        state = State.ProcessSummonEndTurretCaptain;
    }

    private void OnProcessSummonEndTurretCaptain()
    {
        if (false == controls.ContainsKey(TrainingControl.Type.Summon))
        {
            return;
        }

        // Each step looks up its control by type and keeps waiting while that control's Update
        // returns true; a false return starts the next control.
        if (controls[TrainingControl.Type.Summon].Update())
        {
            return;
        }

        // Moves the new unit from 12 to 14 after the summon control finishes.
        FireControlMove(12, 14, false);
        state = State.ProcessMoveEndTurretCaptain;
    }

    private void OnProcessMoveEndTurretCaptain()
    {
        if (false == controls.ContainsKey(TrainingControl.Type.Move))
        {
            return;
        }

        if (controls[TrainingControl.Type.Move].Update())
        {
            return;
        }

        FireControlAttack(21);
        state = State.ProcessAttackEndTurretCaptain;
    }

    private void OnProcessAttackEndTurretCaptain()
    {
        if (null == unitManager || null == speechWnd)
        {
            return;
        }

        if (false == controls.ContainsKey(TrainingControl.Type.Attack))
        {
            return;
        }

        if (controls[TrainingControl.Type.Attack].Update())
        {
            return;
        }

        // Even after the attack control finishes, the second speech waits until index 21 is empty.
        if (false == unitManager.MapIndex.IsEmpty(21))
        {
            return;
        }

        speechWnd.ShowSpeech(GameTrainingTutorialLabelUpdater.Step.Stage02_04);
        state = State.ProcessEndSpeech02;
    }

    private void OnProcessEndSpeech02()
    {
        if (null == speechWnd || null == gameWnd || null == gameWnd.TheGameTrainingTutorialWnd || null == turnCompleteWnd)
        {
            return;
        }

        if (speechWnd.IsShow())
        {
            return;
        }

        // Builds a mask at (520, -10) and places the notice at (210, -10) on the same height. It
        // puts the indicator at (520, 60), 70 units above the mask, then lights and enables the
        // turn-complete button, handing control back to the player.
        gameWnd.TheGameTrainingTutorialWnd.CreateMask(new Vector2(520.0f, -10.0f), new Vector4(0.0f, 0.0f, 350.0f, 350.0f));
        CreateNotice(TextType.Training01Turn02_OnProcessNoticeTurnEnd, new Vector2(210.0f, -10.0f), false);
        AddIndicator(new Vector3(520.0f, 60.0f, 0.0f));
        turnCompleteWnd.OnEffect(true);
        turnCompleteWnd.SetEnableButton(true);

        state = State.End;
    }

    /// <summary>
    /// Creates a static pointer: the sprite is tinted white and moved to the given local position,
    /// and its TweenScale component is destroyed so the prefab's scale tween no longer runs on it.
    /// If the prefab has no UISprite, it stays at the world origin untinted.
    /// </summary>
    private void AddIndicator(Vector3 position)
    {
        if (null == gameWnd || null == gameWnd.TheGameTrainingTutorialWnd)
        {
            return;
        }

        GameObject gameObject = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.Indicator);
        if (null == gameObject)
        {
            return;
        }

        gameObject.transform.position = Vector3.zero;

        UISprite sprite = gameObject.GetComponent<UISprite>();
        if (null == sprite)
        {
            return;
        }

        sprite.color = Color.white;
        gameObject.transform.localPosition = position;

        TweenScale tweenScale = gameObject.GetComponent<TweenScale>();

        Object.Destroy(tweenScale);
    }
}
