/*
 * Measures the round-trip time of a sync request and reports it. Do takes the Time.time elapsed
 * since the SyncTimer's send, shows it in the ping-level window and advances the receive index. In
 * normal or friendly-match games, it also sends the value back to the server as ClientPingLevel.
 */
using UnityEngine;

public class ReceiveActionSyncTime : ReceiveAction
{
    enum SubType
    {
        Succeed,
        Error,
    };

    PingLevelWnd pingLevelWnd;
    SyncTimer syncTimer;
    StageManager stageManager;
    SendActionManager sendActionManager;

    public ReceiveActionSyncTime()
    {
    }

    public override void Init()
    {
        syncTimer = MonoSingleton<UtilManager>.Instance.FindComponent<SyncTimer>("SyncTimer");

        if (syncTimer == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");

        if (stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");

        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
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

        GameWnd gameWnd = notRecyclingWnd.FindChild(WndType.Game) as GameWnd;

        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        pingLevelWnd = gameWnd.FindChild(WndType.PingLevel) as PingLevelWnd;

        if (pingLevelWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    public override void Do(SP2Packet respond)
    {
        if (syncTimer == null || pingLevelWnd == null || stageManager == null || sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Seconds since the last request was sent, because Time.time is measured in seconds.
        var diff = Time.time - syncTimer.SendTime;

        var sendIndex = respond.PopInt();

        // A reply whose index differs from the last sent index cannot be timed, so it is reported
        // as 1000. For example, a late reply to request 4 that arrives after request 5 was sent.
        if (sendIndex != syncTimer.SendIndex)
        {
            diff = 1000f;
        }

        pingLevelWnd.Do(diff, PingLevelWnd.Type.My);
        // The receive index advances for every reply, matched or not, and before the stage checks
        // below.
        syncTimer.AddOneReceiveIndex();

        // Only game stages of type Normal or FriendlyMatch forward the ping; all others just
        // update the local window.
        if (stageManager.TheType != Stage.Type.Game)
        {
            return;
        }

        if (stageManager.TheGameType != StageManager.GameType.TypeNormal &&
            stageManager.TheGameType != StageManager.GameType.TypeFriendlyMatch)
        {
            return;
        }

        // AddArgument must come before Do so the value travels with the ClientPingLevel packet.
        sendActionManager.AddArgument(diff);
        sendActionManager.Do(ClientPacketID.ClientPingLevel);
    }
}
