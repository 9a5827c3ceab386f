/*
 * Controls training level 2. Five turn objects are keyed by turn number 1 to 5, and OnPlay sets up
 * the windows and enters ProcessTurn. Each update then hands off to the turn object for the
 * current turn until a game result appears. After that, it waits for the result window's first
 * click, sends ClientLeave once and goes idle in None.
 */
using UnityEngine;

public class Training02 : Training
{
    private State state = State.None;
    
    private SendActionManager sendActionManager = null;
    
    public Training02() 
    {
    }
    
    protected override void SetType()
    {
        trainingLevel = 2;
    }
    
    /// <summary>
    /// Turn numbers map to turn objects here; OnProcessTurn ignores any turn number with no entry.
    /// </summary>
    protected override void AddTurns()
    {
        turns.Clear();
        
        turns.Add(1, new Training02Turn01());
        turns.Add(2, new Training02Turn02());
        turns.Add(3, new Training02Turn03());
        turns.Add(4, new Training02Turn04());
        turns.Add(5, new Training02Turn05());
    }
    
    protected override void OnInit()
    {
        sendActionManager = UtilManager.Instance.FindComponent<SendActionManager>("SendActionManager");
        if(sendActionManager == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }        
    }
    
    protected override void OnPlay()
    {
        if(gameWnd == null)
        {
            return;
        }
        
        gameWnd.TheGameTrainingTutorialWnd.SetLabelMission(TextManager.Instance.GetValue(TextType.Training01_OnPlay));
        
		// versus wnd
		gameWnd.TheVersusWnd.Show();
        
        // selected indicator wnd
        gameWnd.TheSelectedIndicatorWnd.Hide();
        
        state = State.ProcessTurn;
    }
    
    protected override void OnUpdate(int turn)
    {
        if(state == State.ProcessTurn)
        {
            OnProcessTurn(turn);
        }
        else if(state == State.ProcessWaitResult)
        {
            OnProcessWaitResult();
        }
    }
    
    /// <summary>
    /// The result check comes before turn dispatch, so no turn object is updated once the game has
    /// a result.
    /// </summary>
    private void OnProcessTurn(int turn)
    {
        // game is result
        if(IsGameResult() == true)
        {
            state = State.ProcessWaitResult;
            return;
        }
        
        if(turns.ContainsKey(turn) == false)
        {
            return;
        }
        
        turns[turn].Update();
    }
    
    /// <summary>
    /// Setting state to None after SendLeave means the leave packet goes out only once per play,
    /// even if the click stays registered.
    /// </summary>
    private void OnProcessWaitResult()
    {
        if(gameWnd == null)
        {
            return;
        }

        if(gameWnd.TheResultWnd.ResultWndEvnet.IsClickFirstAfter() == false)
        {
            return;
        }
        
        // send leave
        SendLeave();
        state = State.None;
    }
    
    /// <summary>
    /// Returns without sending if OnInit failed to find the SendActionManager.
    /// </summary>
    protected void SendLeave()
    {
        if(sendActionManager == null)
        {
            return;
        }
        
        sendActionManager.Do(ClientPacketID.ClientLeave);
    }
    
    private enum State
    {
        None = 0,
        ProcessTurn,
        ProcessWaitResult,
    }
}
