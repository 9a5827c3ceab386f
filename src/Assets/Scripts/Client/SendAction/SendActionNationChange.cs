/*
 * Sends a nation change as one int, and shows the busy window while it is pending.
 */
using UnityEngine;

public class SendActionNationChange : SendAction
{
    private int nation;
    private BusyWnd busyWnd;
    
    protected override void SetArguments()
    {
        // Argument 0 must be a boxed int.
        nation = (int) GetArgument(0);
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
        // If OnInit failed to find the busy window, the change is not sent.
        if(busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        busyWnd.Show();
        // Packet body: the nation value only.
        var packet = new SP2Packet(packetId);
        packet.Push(nation);
        Send(packet);
    }
}
