/*
 * Sends one of several friend-list operations, and its packet body depends on the sub type.
 * SetArguments always reads three arguments: sub type, account and nickname. OnDo shows the busy
 * window first and then adds either the nickname, the account, or nothing.
 */
using UnityEngine;

public class SendActionFriends : SendAction
{
    /// <summary>
    /// Sent as int values 0 to 7, in declaration order.
    /// </summary>
    public enum SubType
    {
        None,
        CheckConnect,
        Add,
        Delete,
        Accept,
        Search,
        Suggest,
        Info,
    }

    private string nickname = string.Empty;
    private int friendsAccount;

    private SubType subType;

    private BusyWnd busyWnd;

    protected override void SetArguments()
    {
        subType = (SubType)GetArgument(0);
        friendsAccount = (int)GetArgument(1);
        // A null argument leaves nickname null; Search rejects that later.
        nickname = (string)GetArgument(2);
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
        if(busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // The busy window is shown before validation, so the Search failure path below must hide
        // it again.
        busyWnd.Show();

        var packet = new SP2Packet(packetId);
        packet.Push((int)subType);
        // Search sends the nickname. CheckConnect and Suggest send only the sub type. Every other
        // value, including None, sends the account number. For example, Delete with account 42
        // sends 3, then 42.
        if(subType == SubType.Search)
        {
            if(string.IsNullOrEmpty(this.nickname))
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                busyWnd.Hide();
                return;
            }
            
            packet.Push(nickname);
        }
        else if((subType != SubType.CheckConnect) && (subType != SubType.Suggest)) 
        {
            packet.Push(friendsAccount);
        }
        Send(packet);
    }
}
