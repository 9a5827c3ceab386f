/*
 * Handles the server's reply that the start-card phase is over and moves the client from the
 * versus and start-card screens into play. Init and InitWnd look up the managers and the game
 * window once. Do checks them, reads a sub-type, and on success hides the versus window and starts
 * play. It then decides whether this client sends ClientTurnStart and shows both leaders in the
 * field-unit window.
 */
using UnityEngine;

public class ReceiveActionStartCardComplete : ReceiveAction
{
    /// <summary>
    /// Values are compared as ints with the first integer popped from the packet, so their order
    /// (Succeed 0, Error 1, Wait 2) must match what the server sends.
    /// </summary>
    enum SubType
    {
        Succeed,
        Error,
        Wait,
    };

    GameWnd gameWnd;
    UserManager userManager;
    SendActionManager sendActionManager;
    UnitManager unitManager;
    AIEntityManager aiEntityManager;
    StageManager stageManager;

    public ReceiveActionStartCardComplete()
    {
    }

    /// <summary>
    /// Each lookup returns on its first failure, so later fields stay null; Do then logs and
    /// ignores every packet until they are all set.
    /// </summary>
    public override void Init()
    {
        base.Init();

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");

        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");

        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");

        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        aiEntityManager = MonoSingleton<UtilManager>.Instance.FindComponent<AIEntityManager>("AIEntityManager");

        if (aiEntityManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");

        if (stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
    }

    public override void InitWnd()
    {
        var notRecyclingWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");

        if (notRecyclingWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        gameWnd = notRecyclingWnd.FindChild(WndType.Game) as GameWnd;

        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    public override void Do(SP2Packet respond)
    {
        if (
            gameWnd == null ||
            userManager == null ||
            sendActionManager == null ||
            aiEntityManager == null ||
            stageManager == null
            )
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        var sub = respond.PopInt();

        if (sub == (int)SubType.Error)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Wait returns silently and leaves the screens unchanged until a later packet with another
        // sub-type arrives.
        if (sub == (int)SubType.Wait)
        {
            return;
        }

        gameWnd.TheVersusWnd.Hide();
        gameWnd.TheStartCardWnd.StartPlay();

        // ClientTurnStart is sent when this account moves first. When it moves second, it is still
        // sent in training games or while the AI entity manager is active, and otherwise not at
        // all.
        if (userManager.GetTurnOrder(userManager.MyAccount) == User.TurnOrder.First)
        {
            sendActionManager.Do(ClientPacketID.ClientTurnStart);
        }
        else
        {
            if (stageManager.TheGameType == StageManager.GameType.TypeTraining)
            {
                sendActionManager.Do(ClientPacketID.ClientTurnStart);
            }
            else if (aiEntityManager.Active == true)
            {
                sendActionManager.Do(ClientPacketID.ClientTurnStart);
            }
        }

        // Both leaders are shown after the turn decision, whichever branch was taken.
        SetActiveLeaderUI(Identifier.Team.My);
        SetActiveLeaderUI(Identifier.Team.Opponent);
    }

    /// <summary>
    /// Finds each team's leader through the fixed map index for that team rather than by id, then
    /// turns on its entry in the field-unit window; a missing leader is logged and skipped.
    /// </summary>
    void SetActiveLeaderUI(Identifier.Team team)
    {
        if (unitManager == null || gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        var mapIndex = MapManager.GetLeaderMapIndex(team);
        var identifier = unitManager.MapIndex.Find(mapIndex);

        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        gameWnd.TheFieldUnitWnd.SetActive(identifier.Id, true);
    }
}
