/*
 * Requests the deck of the given account, and shows the busy window while the request is pending.
 */
using UnityEngine;

public class SendActionHighRankDeck : SendAction
{
    private int account;
    private BusyWnd busyWnd;

    protected override void SetArguments()
    {
        // Argument 0 must be a boxed int; that account number is the packet's only field.
        account = (int)GetArgument(0);
    }

    protected override void OnInit()
    {
        var topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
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
        // If OnInit failed to find the busy window, this logs and sends nothing.
        if(busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        busyWnd.Show();
        var packet = new SP2Packet(packetId);
        packet.Push(account);
        Send(packet);
    }
}
