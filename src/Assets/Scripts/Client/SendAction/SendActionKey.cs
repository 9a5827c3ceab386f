/*
 * Sends a packet with no body from the title screen, after updating the update window's text and
 * showing the busy window. The update window is found one level down, as a child of the title
 * window under TopWnd.
 */
using UnityEngine;

public class SendActionKey : SendAction
{
    private BusyWnd busyWnd;
    private UpdateWnd updateWnd;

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

        // The title window is only a stepping stone to the update window and is not kept.
        var titleWnd = topWnd.FindChild(WndType.Title) as TitleWnd;
        if(titleWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        updateWnd = titleWnd.FindChild(WndType.Update) as UpdateWnd;
        if(updateWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
    }

    protected override void SetArguments()
    {
    }

    protected override void OnDo()
    {
        // Both windows are needed, because the update text and the busy window change before the
        // send.
        if(busyWnd == null || updateWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The text is set before the packet goes out, so it is already visible while the request
        // is pending.
        updateWnd.SetText(TextType.SendActionKey_OnDo);
        busyWnd.Show();
        var packet = new SP2Packet(packetId);
        Send(packet);
    }
}
