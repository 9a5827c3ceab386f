/*
 * Sends an exchange request made of a category and an id, and shows the busy window while it is
 * pending.
 */
using UnityEngine;

public class SendActionExchange : SendAction
{
    /// <summary>
    /// The category is sent as its int value: None is 0, Present is 1 and Quest is 2.
    /// </summary>
    public enum SubType
    {
        None,
        Present,
        Quest,
    }

    private BusyWnd busyWnd;

    private SubType subType;
    private int id;

    protected override void SetArguments()
    {
        subType = (SubType) GetArgument(0);
        // Argument 0 must be a boxed SubType (or a value that unboxes to it), and argument 1 a
        // boxed int.
        id = (int) GetArgument(1);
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
        // Without the busy window nothing is sent.
        if(busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        busyWnd.Show();
        // Packet body: the category as an int, then the id. For a Quest with id 7 this is 2, then
        // 7.
        var packet = new SP2Packet(packetId);
        packet.Push((int) subType);
        packet.Push(id);
        Send(packet);
    }
}
