/*
 * Runs training level 8 as a state machine advanced once per OnUpdate call. OnPlay sets the
 * mission label and starts the prolog. Each later update moves the prolog on until it ends, then
 * runs the single Training08Turn until IsGameResult reports a result, then waits for the first
 * click on the result window. After that click it hides the window and plays the ending. The
 * prolog and ending are TrainingProlog05 and TrainingEnding05, and OnInit must fill their scripts
 * before OnPlay starts the prolog.
 */
using UnityEngine;

/// <summary>
/// Training 08.
/// </summary>
public class Training08 : Training
{
    private enum State
    {
        None,
        ProcessPrologEnd,
        ProcessTurn,
        ProcessWaitResult,
        ProcessEnding
    }

    private State state = State.None;

    /// <summary>
    /// Both objects last for the whole training: OnInit fills their dialogue scripts, OnPlay starts
    /// the prolog and OnProcessWaitResult starts the ending.
    /// </summary>
    private TrainingProlog05 prolog = new TrainingProlog05();
    private TrainingEnding05 ending = new TrainingEnding05();

    /// <summary>
    /// Initializes a new instance of the <see cref="Training08"/> class.
    /// </summary>
    public Training08()
    {
    }

    /// <summary>
    /// Sets the type.
    /// </summary>
    protected override void SetType()
    {
        trainingLevel = 8;    
    }

    /// <summary>
    /// Adds the turns.
    /// </summary>
    protected override void AddTurns()
    {
        turns.Clear();
        // Key 1 is the only turn, and OnProcessTurn looks it up by that key.
        turns.Add(1, new Training08Turn());
    }

    /// <summary>
    /// Called when [init].
    /// </summary>
    protected override void OnInit()
    {
        prolog.Init();
        ending.Init();
    }

    /// <summary>
    /// Raises the play event.
    /// </summary>
    protected override void OnPlay()
    {
        // With no game window OnPlay returns before the prolog starts, so state stays None and
        // later OnUpdate calls do nothing.
        if (null == gameWnd)
        {
            return;
        }

        // The mission label uses the TextType.Training01_OnPlay entry.
        gameWnd.TheGameTrainingTutorialWnd.SetLabelMission(
            MonoSingleton<TextManager>.Instance.GetValue(TextType.Training01_OnPlay));

        prolog.Do();
        state = State.ProcessPrologEnd;
    }

    /// <summary>
    /// Raises the update event.
    /// </summary>
    protected override void OnUpdate(int turn)
    {
        // The turn argument is ignored, and None (before play and after the ending) matches no
        // branch.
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
        if (false == prolog.IsEnd())
        {
            prolog.Update();
            return;
        }

        state = State.ProcessTurn;
    }

    private void OnProcessTurn()
    {
        // The result is checked before the turn updates, so the turn stops running in the same
        // call that the result appears.
        if (true == IsGameResult())
        {
            state = State.ProcessWaitResult;
            return;
        }

        if (false == turns.ContainsKey(1))
        {
            return;
        }

        turns[1].Update();
    }

    private void OnProcessWaitResult()
    {
        if (null == gameWnd)
        {
            return;
        }

        // Nothing changes until the result window reports its first click, so this state can last
        // many frames.
        if (false == gameWnd.TheResultWnd.ResultWndEvnet.IsClickFirstAfter())
        {
            return;
        }

        gameWnd.TheResultWnd.gameObject.SetActive(false);

        ending.Do();
        state = State.ProcessEnding;
    }

    private void OnProcessEnding()
    {
        if (false == ending.IsEnd())
        {
            ending.Update();
            return;
        }

        // None is final: after the ending, updates no longer do anything.
        state = State.None;
    }
}
