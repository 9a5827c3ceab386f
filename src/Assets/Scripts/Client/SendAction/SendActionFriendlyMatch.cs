/*
 * Sends a friendly-match request, acceptance or rejection for another account. OnInit finds the
 * busy window through TopWnd.Find, and OnDo sends only if that lookup succeeded.
 */
using UnityEngine;

public class SendActionFriendlyMatch : SendAction
{
    /// <summary>
    /// Sent as int: None is 0, RqeustToFriend is 1, AcceptToFriend is 2 and RejectToFriend is 3.
    /// </summary>
    public enum SubType
    {
        None,
        RqeustToFriend,
        AcceptToFriend,
        RejectToFriend,
    }

    private int friendsAccount;

    private SubType subType;

    private BusyWnd busyWnd;

    protected override void SetArguments()
    {
        subType = (SubType)GetArgument(0);
        friendsAccount = (int)GetArgument(1);
    }

    protected override void OnInit()
    {
        var topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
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
        // The busy window gates the send here, but OnDo never calls Show on it.
        if(busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        var packet = new SP2Packet(packetId);
        // Packet body: the sub type as an int, then the other account's number.
        packet.Push((int)subType);
        packet.Push((int)friendsAccount);
        Send(packet);
    }
}
