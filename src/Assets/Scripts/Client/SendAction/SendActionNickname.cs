/*
 * Sends the chosen nickname together with a nation value. OnInit finds the busy window through
 * TopWnd.Find, and OnDo requires that window and a non-empty nickname before showing it and
 * sending.
 */
using UnityEngine;

public class SendActionNickname : SendAction
{
    private string nickname = string.Empty;
    private int nation;

    private BusyWnd busyWnd;

    protected override void SetArguments()
    {
        // Argument 0 is the nickname and argument 1 the nation. A null argument 0 leaves the
        // nickname null, which OnDo rejects.
        nickname = (string) GetArgument(0);
        nation = (int) GetArgument(1);
    }

    protected override void OnInit()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if(topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        busyWnd = topWnd.Find(WndType.Busy) as BusyWnd;
        if(busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    protected override void OnDo()
    {
        if(busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // An empty nickname is logged and nothing is shown or sent.
        if(string.IsNullOrEmpty(nickname))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        busyWnd.Show();
        // Packet order: the nickname, then the nation.
        var packet = new SP2Packet(packetId);
        packet.Push(nickname);
        packet.Push(nation);
        Send(packet);
    }
}
