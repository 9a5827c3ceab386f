/*
 * Hosts the end-of-game result screen and holds a server result until the client reports it is
 * ready. ShowByServer stores the result if ShowByClient has not run yet, and otherwise shows it at
 * once. ShowByClient sets the ready flag and shows any stored result, so the two calls can arrive
 * in either order. ShowResult hands the result to ResultWndEvent, sends a win or lose analytics
 * log for the game type, and shows the window. On show, sound stops, the scale tween replays and
 * the parent's in-game children are hidden; OnHide clears the stored result and the ready flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResultWnd : Wnd
{    
    private const string ButtonNameResult = "ButtonResult";
    /// <summary>
    /// Set by ShowByClient and cleared by OnHide. It decides whether ShowByServer buffers the
    /// result or shows it.
    /// </summary>
    private bool ready;
    /// <summary>
    /// Buffered server result waiting for ShowByClient.
    /// </summary>
    private ResultInfo resultInfo = new ResultInfo();
    private ResultWndEvent resultWndEvnet = new ResultWndEvent();
    private PlayLogger playLogger;
    private UserManager userManager;
    private TrainingManager trainingManager;
    private ChallengeManager challengeManager;
    private StageManager stageManager;
    private TweenScale tweenScale;

    public ResultWndEvent ResultWndEvnet {
        get{
            return resultWndEvnet;
        }
    }

    public override void SetType()
    {
        wndType = WndType.Result;
    }

    /// <summary>
    /// Each failed lookup logs its own code and returns early, so resultWndEvnet.Init and label
    /// setup run only when every component was found.
    /// </summary>
    protected override void OnInit()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if(null == userManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // The first BoxCollider found under the window is handed to ResultWndEvent.
        BoxCollider boardCollider = GetComponentInChildren<BoxCollider>();
        if(null == boardCollider)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if(null == playLogger)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        trainingManager = MonoSingleton<UtilManager>.Instance.FindComponent<TrainingManager>("TrainingManager");
        if(null == trainingManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        challengeManager = MonoSingleton<UtilManager>.Instance.FindComponent<ChallengeManager>("ChallengeManager");
        if(null == challengeManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        tweenScale = GetComponent<TweenScale>();
        if(null == tweenScale)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if(null == stageManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        resultWndEvnet.Init(gameObject, boardCollider);
        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("ButtonResult/LabelOut", TextType.ResultWnd_InitUILabelSetter01);        
        uiLabelSetter.SetUILabelText();
    }

    /// <summary>
    /// Only the ButtonResult click is forwarded; other button names are ignored.
    /// </summary>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if(null == resultWndEvnet)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if(buttonName.Equals(ButtonNameResult))
        {
            resultWndEvnet.OnClick();
        }
    }

    protected override void OnUpdate()
    {        
        if(null == resultWndEvnet)
        {
            return;
        }
        resultWndEvnet.OnUpdate();
    }

    protected override void OnShow()
    {
        MonoSingleton<SoundManager>.Instance.Stop(true, Sound.Type.None, 0);
        // Rewinding and re-enabling the scale tween makes it replay on every show, not just the
        // first.
        tweenScale.ResetToBeginning();
        tweenScale.enabled = true;
        ShowChild(WndType.EntityLevel);
        // The parent's in-game children are hidden only when a parent window exists.
        if(null == parentWnd)
        {
            return;
        }
        parentWnd.HideChild(WndType.NetWorkIndicator);
        parentWnd.HideChild(WndType.Time);
        parentWnd.HideChild(WndType.TurnNotice);
        parentWnd.HideChild(WndType.DisableFrame);
        parentWnd.HideChild(WndType.OpponentCardInfo);
        parentWnd.HideChild(WndType.CardInfo);        
        parentWnd.HideChild(WndType.Skill);
        parentWnd.HideChild(WndType.GameChallenge);
        parentWnd.HideChild(WndType.HandCard);
        parentWnd.HideChild(WndType.QuickTip);
        parentWnd.HideChild(WndType.Emotion);
        parentWnd.HideChild(WndType.MatchingNotice);
    }

    /// <summary>
    /// Besides clearing state, this hides the ResultPoint child along with EntityLevel.
    /// </summary>
    protected override void OnHide()
    {
        if(null != resultInfo)
        {
            resultInfo.Clear();
        }

        ready = false;
        resultWndEvnet.Clear();
        HideChild(WndType.EntityLevel);
        HideChild(WndType.ResultPoint);
    }

    public void ShowByServer(ResultInfo theResultInfo)
    {
        // For example, a server result that arrives before ShowByClient is only stored, and
        // ShowByClient shows it later.
        if(false == ready)
        {
            resultInfo.Set(theResultInfo);
            return;
        }
        ShowResult(theResultInfo);
    }

    public void ShowByClient()
    {
        ready = true;
        // With nothing stored, ready stays true, so the next ShowByServer shows its result
        // immediately.
        if(resultInfo.Empty())
            return;
        ShowResult(resultInfo);
    }

    private void ShowResult(ResultInfo theResultInfo)
    {
        if( null == userManager )
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        resultWndEvnet.ShowResult(theResultInfo);
        // The local player lost when DefeatAccount equals their own account; any other value
        // counts as a win.
        if(theResultInfo.DefeatAccount == userManager.MyAccount)
        {
            GALogLose();
        }
        else
        {
            GALogWin();
        }        
        Show();
    }

    /// <summary>
    /// Game types other than the six listed log nothing. Only training and challenge also log an
    /// event carrying the level.
    /// </summary>
    private void GALogLose()
    {        
        if( null == userManager ||
            null == trainingManager ||
            null == challengeManager || 
            null == stageManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (stageManager.TheGameType == StageManager.GameType.TypeTraining)
        {
            MonoSingleton<GA>.Instance.LogScreen("LoseTraining");
            MonoSingleton<GA>.Instance.LogEvent("Training", "Lose", trainingManager.Level.ToString(), 0);
        }
        else if(stageManager.TheGameType == StageManager.GameType.TypeTry)
        {
            MonoSingleton<GA>.Instance.LogScreen("LoseTry");
        }
        else if(stageManager.TheGameType == StageManager.GameType.TypeChallenge)
        {
            MonoSingleton<GA>.Instance.LogScreen("LoseChallenge");
            int challengeLevel = (int)challengeManager.Level;
            MonoSingleton<GA>.Instance.LogEvent("Challenge", "Lose", challengeLevel.ToString(), 0);
        }
        else if(stageManager.TheGameType == StageManager.GameType.TypeAI)
        {
            MonoSingleton<GA>.Instance.LogScreen("LoseAI");
        }
        else if(stageManager.TheGameType == StageManager.GameType.TypeNormal)
        {
            MonoSingleton<GA>.Instance.LogScreen("LoseNormal");
        }  
        else if(stageManager.TheGameType == StageManager.GameType.TypeFriendlyMatch)
        {
            MonoSingleton<GA>.Instance.LogScreen("LoseFriendlyMatch");
        }     
    }

    private void GALogWin()
    {
        if( null == userManager ||
            null == playLogger ||
            null == trainingManager ||
            null == challengeManager || 
            null == stageManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        
        if (stageManager.TheGameType == StageManager.GameType.TypeTraining)
        {
            MonoSingleton<GA>.Instance.LogScreen("WinTraining");
            MonoSingleton<GA>.Instance.LogEvent("Training", "Win", trainingManager.Level.ToString(), 0);
        }
        else if(stageManager.TheGameType == StageManager.GameType.TypeTry)
        {
            MonoSingleton<GA>.Instance.LogScreen("WinTry");
        }
        else if(stageManager.TheGameType == StageManager.GameType.TypeChallenge)
        {
            MonoSingleton<GA>.Instance.LogScreen("WinChallenge");
            int challengeLevel = (int)challengeManager.Level;
            MonoSingleton<GA>.Instance.LogEvent("Challenge", "Win", challengeLevel.ToString(), 0);
        }
        else if(stageManager.TheGameType == StageManager.GameType.TypeAI)
        {
            MonoSingleton<GA>.Instance.LogScreen("WinAI");
        }
        else if(stageManager.TheGameType == StageManager.GameType.TypeNormal)
        {
            MonoSingleton<GA>.Instance.LogScreen("WinNormal");
        }    
        else if(stageManager.TheGameType == StageManager.GameType.TypeFriendlyMatch)
        {
            MonoSingleton<GA>.Instance.LogScreen("WinFriendlyMatch");
        }    
        // Normal-game wins also log one event per pick from the play logger; a null list is logged
        // as an error and skipped.
        if(stageManager.TheGameType == StageManager.GameType.TypeNormal)
        {
            IList<Identifier.Type> gamePicks = playLogger.GetPicks();
            if( null == gamePicks )
            {
                MonoSingleton<CLog>.Instance.ErrorLog(1);
                return;
            }

            foreach(Identifier.Type item in gamePicks)
            {
                MonoSingleton<GA>.Instance.LogEvent("Play", "Win", item.ToString(), 0);
            }
        }
    }
}
