/*
 * Sends a coupon code: SetArguments takes the code from argument 0, OnInit finds the Busy window,
 * and OnDo shows that window and pushes the code into a packet sent under packetId.
 */
using UnityEngine;

public class SendActionCoupon : SendAction
{
    private string code = string.Empty;
    private BusyWnd busyWnd;

    protected override void SetArguments()
    {
        // The cast throws if argument 0 is not a string. A null argument gives a null code, which
        // OnDo rejects.
        code = (string) GetArgument(0);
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

        // A null or empty code is logged and returns before the Busy window is shown.
        if(string.IsNullOrEmpty(code))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 응답(ReceiveActionCoupon)에서 Busy를 닫는다.
        busyWnd.Show();
        var packet = new SP2Packet(packetId);
        packet.Push(code);
        Send(packet);
    }
}
