/*
 * Handles AI-match packets. Init and InitWnd look up the managers and the matching notice window.
 * Do reads a sub-type, then either sets up the match (game type, AI level, whether the AI acts,
 * the notice window) or adds drawn cards to AI hands. Afterwards it restarts the AI once a turn is
 * under way. Do does nothing if any lookup failed, so both setup calls must run first.
 */
using UnityEngine;

public class ReceiveActionAI : ReceiveAction
{
    /// <summary>
    /// The values match the first int of the packet: 0 is Start and 1 is Draw.
    /// </summary>
    private enum SubType
    {
        Start,
        Draw
    }

    private AIEntityManager aiEntityManager = null;
    private TurnManager turnManager = null;
    private StageManager stageManager = null;
    private MatchingNoticeWnd matchingNoticeWnd = null;
    private UserManager userManager = null;

    public override void Init()
    {
        // Each lookup returns at the first failure and leaves the later fields null, which makes
        // Do refuse every packet.
        aiEntityManager = MonoSingleton<UtilManager>.Instance.FindComponent<AIEntityManager>("AIEntityManager");
        if (aiEntityManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
        if (turnManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // StageManager 입력
        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if (stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // UserManager 입력
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
    }

    public override void InitWnd()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        GameWnd gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        matchingNoticeWnd = gameWnd.FindChild(WndType.MatchingNotice) as MatchingNoticeWnd;
        if (matchingNoticeWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    public override void Do(SP2Packet respond)
    {
        if (aiEntityManager == null || turnManager == null || stageManager == null
            || matchingNoticeWnd == null || userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // A type other than Start or Draw reads nothing more but still reaches the turn check.
        int type = respond.PopInt();

        if (type == (int)SubType.Start)
        {
            Start(respond);
        }
        else if (type == (int)SubType.Draw)
        {
            Draw(respond);
        }

        // 게임이 시작하지 않았다면
        if (turnManager.TheTurn == 0)
        {
            return;
        }

        // Both sub-types end here once TheTurn is not 0, so a Draw in mid-game also sets the AI
        // state machine back to Start.
        aiEntityManager.Change(AIEntityManager.State.Start);
    }

    private void Start(SP2Packet respond)
    {
        // The three ints are read in this fixed order to keep the packet position right.
        int gameType = respond.PopInt();
        int level = respond.PopInt();
        int extraData = respond.PopInt();

        stageManager.TheGameType = (StageManager.GameType)gameType;
        // Training and Try games keep the previous AI level.
        if (stageManager.TheGameType != StageManager.GameType.TypeTraining
            && stageManager.TheGameType != StageManager.GameType.TypeTry)
        {
            aiEntityManager.Level = level;
        }

        // The AI is switched off for Challenge and Training and on for every other type.
        if (stageManager.TheGameType == StageManager.GameType.TypeChallenge
            || stageManager.TheGameType == StageManager.GameType.TypeTraining)
        {
            aiEntityManager.Active = false;
        }
        else
        {
            aiEntityManager.Active = true;
        }

        // AI대전이고 튜토리얼을 진행했으면 MatchingNoticeWnd를 보여준다.
        if (stageManager.TheGameType == StageManager.GameType.TypeAI
            && userManager.Player.GetTutorialStage(userManager.MyAccount) >= TutorialStage.TutorialStageType.ChallengeBeginning05)
        {
            matchingNoticeWnd.Show();
        }
    }

    private void Draw(SP2Packet respond)
    {
        // The count comes first, then one player number and card id pair per card. A count of 0 or
        // less adds nothing.
        int cardCount = respond.PopInt();
        for (int i = 0; i < cardCount; ++i)
        {
            int playerNumber = respond.PopInt();
            int cardId = respond.PopInt();
            aiEntityManager.AddHand(playerNumber, cardId);
        }
    }
}
