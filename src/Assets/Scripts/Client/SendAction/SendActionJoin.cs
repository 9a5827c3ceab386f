/*
 * Sends a request to join a game of the given type with three int settings, and shows the busy
 * window first. Arguments 0 to 3 map in order to the four packet fields.
 */
using UnityEngine;

public class SendActionJoin : SendAction
{
    private StageManager.GameType gameType;
    private int tryEntityType;
    private int challengeLevel;
    private int trainingLevel;

    private BusyWnd busyWnd;

    protected override void SetArguments()
    {
        // Argument 0 must unbox to StageManager.GameType; the other three must be boxed ints.
        gameType = (StageManager.GameType) GetArgument(0);
        tryEntityType = (int) GetArgument(1);
        challengeLevel = (int) GetArgument(2);
        trainingLevel = (int) GetArgument(3);
    }

    protected override void OnInit()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if(topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        busyWnd = topWnd.FindChild(WndType.Busy) as BusyWnd;
        if(busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    protected override void OnDo()
    {
        // Without the busy window the join request is not sent.
        if(busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        busyWnd.Show();
        // Packet order: the game type as an int, then the try entity type, the challenge level and
        // the training level.
        var packet = new SP2Packet(packetId);
        packet.Push((int) gameType);
        packet.Push((int) tryEntityType);
        packet.Push((int) challengeLevel);
        packet.Push(trainingLevel);
        Send(packet);
    }
}
