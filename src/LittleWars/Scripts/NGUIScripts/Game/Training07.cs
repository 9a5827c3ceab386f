/*
 * Runs this training level as a state machine that OnUpdate advances once per tick. OnPlay shows
 * the mission label and starts the prolog dialogue, which is updated until it ends. The turn
 * script under key 1 is then updated every tick until a game result exists. After that it waits
 * for the first click on the result window, hides it, and plays the ending dialogue to completion.
 * The final None state turns later updates into no-ops.
 */
using UnityEngine;

public class Training07 : Training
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
    /// Starts at None, so nothing runs until OnPlay.
    /// </summary>
    private State state;

    private TrainingProlog04 prolog = new TrainingProlog04();
    private TrainingEnding04 ending = new TrainingEnding04();

    protected override void SetType()
    {
        // Level number for this training, read by the base class.
        trainingLevel = 7;
    }

    protected override void AddTurns()
    {
        turns.Clear();

        // Only key 1 is registered, and OnProcessTurn reads that key.
        turns.Add(1, new Training07Turn());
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

        gameWnd.TheGameTrainingTutorialWnd.SetLabelMission(MonoSingleton<TextManager>.Instance.GetValue(TextType.Training05_OnPlay));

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
        // The move to ProcessTurn happens on the tick after the prolog's last update.
        if (prolog.IsEnd() == false)
        {
            prolog.Update();
            return;
        }

        state = State.ProcessTurn;
    }

    private void OnProcessTurn()
    {
        // Checking the result first stops turn updates as soon as a result exists.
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

        // Polls every tick until the result window reports a click.
        if (gameWnd.TheResultWnd.ResultWndEvnet.IsClickFirstAfter() == false) return;

        // The result window is hidden before the ending dialogue plays.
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

        // None ends the sequence.
        state = State.None;
    }
}
