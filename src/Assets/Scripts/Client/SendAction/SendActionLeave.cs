/*
 * Sends a bodiless leave request and shows the busy window while it is pending. OnInit must have
 * found the busy window, or OnDo logs and sends nothing.
 */
using UnityEngine;
using Sp;

public class SendActionLeave : SendAction
{
    private BusyWnd busyWnd;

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

    protected override void SetArguments()
    {
    }

    protected override void OnDo()
    {
        if( busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The busy window is shown before sending, so it is already up when the request goes out.
        busyWnd.Show();
        var packet = new SP2Packet(packetId);
        Send(packet);
    }
}
