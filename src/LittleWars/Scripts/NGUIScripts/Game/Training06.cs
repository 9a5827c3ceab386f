/*
 * Runs one training level as a state machine that OnUpdate advances once per tick. OnPlay sets the
 * mission label and starts the prolog dialogue. The prolog is updated until it ends, and then the
 * single turn script is updated every tick until a game result exists. After that it waits for the
 * first click on the result window, hides the window, and plays the ending dialogue to its end.
 * The final None state turns further updates into no-ops.
 */
using UnityEngine;

public class Training06 : Training
{
    private enum State
    {
        None,
        ProcessPrologEnd,
        ProcessTurn,
        ProcessWaitResult,
        ProcessEnding
    }

    /// <summary>
    /// Starts at None, so OnUpdate does nothing until OnPlay moves it to ProcessPrologEnd.
    /// </summary>
    private State state;

    private TrainingProlog03 prolog = new TrainingProlog03();
    private TrainingEnding03 ending = new TrainingEnding03();

    protected override void SetType()
    {
        // Level number for this training, read by the base class.
        trainingLevel = 6;
    }

    protected override void AddTurns()
    {
        turns.Clear();

        // Only key 1 is registered, and OnProcessTurn looks up that same key.
        turns.Add(1, new Training06Turn());
    }

    protected override void OnInit()
    {
        prolog.Init();
        ending.Init();
    }

    protected override void OnPlay()
    {
        // Without a game window the prolog never starts and state stays None.
        if (gameWnd == null) return;

        // Training01의 내용을 사용. 일단 다른 내용이 없음
        gameWnd.TheGameTrainingTutorialWnd.SetLabelMission(MonoSingleton<TextManager>.Instance.GetValue(TextType.Training01_OnPlay));

        prolog.Do();

        state = State.ProcessPrologEnd;
    }

    protected override void OnUpdate(int turn)
    {
        if (state == State.ProcessPrologEnd)
        {
            OnProcessPrologEnd();
        }
        else if (state == State.ProcessTurn)
        {
            OnProcessTurn();
        }
        else if (state == State.ProcessWaitResult)
        {
            OnProcessWaitResult();
        }
        else if (state == State.ProcessEnding)
        {
            OnProcessEnding();
        }
    }

    private void OnProcessPrologEnd()
    {
        // The switch to ProcessTurn happens on the first tick that finds the prolog ended, and
        // that tick does not update the prolog again.
        if (prolog.IsEnd() == false)
        {
            prolog.Update();
            return;
        }

        state = State.ProcessTurn;
    }

    private void OnProcessTurn()
    {
        // The result check comes before the turn update, so once a result exists the turn script
        // is no longer updated.
        if (IsGameResult())
        {
            state = State.ProcessWaitResult;

            return;
        }

        if (turns.ContainsKey(1) == false) return;

        turns[1].Update();
    }

    private void OnProcessWaitResult()
    {
        if (gameWnd == null) return;

        // The state stays here, polling every tick, until the result window reports a click.
        if (gameWnd.TheResultWnd.ResultWndEvnet.IsClickFirstAfter() == false) return;

        // The result window is hidden before the ending dialogue starts so that the two do not
        // overlap.
        gameWnd.TheResultWnd.gameObject.SetActive(false);

        ending.Do();

        state = State.ProcessEnding;
    }

    private void OnProcessEnding()
    {
        if (ending.IsEnd() == false)
        {
            ending.Update();
            return;
        }

        // None ends the sequence, and later updates do nothing.
        state = State.None;
    }
}
