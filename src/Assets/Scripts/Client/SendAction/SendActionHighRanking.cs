/*
 * Requests the high-ranking data, sending a packet with no body. The busy window is shown first.
 */
using UnityEngine;
using Sp;

public class SendActionHighRanking : SendAction
{
    private BusyWnd busyWnd;
    /// <summary>
    /// The window lookup is kept as a field so OnDo can require both windows to have been found.
    /// </summary>
    private TopWnd topWnd;

    protected override void SetArguments()
    {
    }

    protected override void OnInit()
    {
        topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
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
        // Either lookup having failed in OnInit blocks the send.
        if(busyWnd == null || topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        busyWnd.Show();
        var packet = new SP2Packet(packetId);
        Send(packet);
    }
}
