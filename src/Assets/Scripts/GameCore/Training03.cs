/// <summary>
/// Drives the third training stage. OnPlay sets the mission label and shows the versus window, then
/// each OnUpdate forwards the current turn number to its registered turn object until a game result
/// exists. After the result window reports its first click, it sends a leave packet and goes back
/// to None, which stops further updates.
/// </summary>
public class Training03 : Training
{
    private enum State
    {
        None,
        ProcessTurn,
        ProcessWaitResult
    }

    private State state = State.None;

    private SendActionManager sendActionManager;

    protected override void SetType()
    {
        trainingLevel = 3;
    }

    protected override void AddTurns()
    {
        turns.Clear();
        // Turns are keyed by turn number; OnProcessTurn skips any number with no entry.
        turns.Add(1, new Training03Turn01());
        turns.Add(2, new Training03Turn02());
    }

    protected override void OnInit()
    {
        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (null == sendActionManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    protected override void OnPlay()
    {
        if (null == gameWnd)
        {
            return;
        }

        gameWnd.TheGameTrainingTutorialWnd.SetLabelMission(MonoSingleton<TextManager>.Instance.GetValue(TextType.Training01_OnPlay));
        gameWnd.TheVersusWnd.Show();
        gameWnd.TheSelectedIndicatorWnd.Hide();

        state = State.ProcessTurn;
    }

    protected override void OnUpdate(int turn)
    {
        if (State.ProcessTurn == state)
        {
            OnProcessTurn(turn);
        }
        else if (State.ProcessWaitResult == state)
        {
            OnProcessWaitResult();
        }
    }

    private void OnProcessTurn(int turn)
    {
        // The result check comes before turn dispatch, so no turn runs once the game has a result.
        if (IsGameResult())
        {
            state = State.ProcessWaitResult;
            return;
        }

        if (false == turns.ContainsKey(turn))
        {
            return;
        }

        turns[turn].Update();
    }

    private void OnProcessWaitResult()
    {
        if (null == gameWnd)
        {
            return;
        }

        if (false == gameWnd.TheResultWnd.ResultWndEvnet.IsClickFirstAfter())
        {
            return;
        }

        SendLeave();
        state = State.None;
    }

    protected void SendLeave()
    {
        if (null == sendActionManager)
        {
            return;
        }

        sendActionManager.Do(ClientPacketID.ClientLeave);
    }
}
