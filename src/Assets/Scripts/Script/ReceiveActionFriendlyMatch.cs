/*
 * Handles friendly-match replies: errors, an incoming request, an acceptance and a rejection. Init
 * looks up the user manager and loads the text ids for the three error subtypes. InitWnd finds the
 * friends, friendly-match and busy windows. Do reads one subtype int, shows the mapped error text
 * if there is one, runs the matching handler, and always ends by hiding the busy window. Handlers
 * that carry extra data read one account int after the subtype.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReceiveActionFriendlyMatch : ReceiveAction
{
    private enum SubType
    {
        ErrorFriendsAcocunt,            // 에러 : 친선전을 상대방에게 신청하는 유저의 계정이 잘못됨
        FriendNotConnect,               // 에러 : 서버에 접속하지 않은 플레이어에게 친선전을 신청함
        FriendUnavailableToReceive,     // 에러 : 상대방 친구 데이터가 잘못되었음. ( 친구가 최대 친구 숫자 초과, 등등.. )
        Request,                        // 상대방에게 친선전을 신청함
        Accept,                         // 친선전 승낙함
        Reject,                         // 친선전 거절
        ErrorCreateRoom,
    };

    private UserManager userManager;
    private FriendlyMatchWnd friendlyMatchWnd;
    private FriendsWnd friendsWnd;
    private BusyWnd busyWnd;
    private SendActionManager sendActionManager;
    /// <summary>
    /// Maps only the error subtypes to text ids. A subtype missing here, such as ErrorCreateRoom,
    /// shows no message.
    /// </summary>
    private Dictionary<SubType, int> textTypes = new Dictionary<SubType, int>();

    public ReceiveActionFriendlyMatch() { }

    public override void Init()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // The ids are cast to TextType in Do, so they must be valid values of that enum.
        textTypes.Add(SubType.ErrorFriendsAcocunt, 2123);
        textTypes.Add(SubType.FriendNotConnect, 2124);
        textTypes.Add(SubType.FriendUnavailableToReceive, 2125);
    }

    public override void InitWnd()
    {
        TopWnd wnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (wnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        friendsWnd = wnd.FindChild(WndType.Friends) as FriendsWnd;
        if (friendsWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        friendlyMatchWnd = wnd.FindChild(WndType.FriendlyMatch) as FriendlyMatchWnd;
        if (friendlyMatchWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        busyWnd = wnd.Find(WndType.Busy) as BusyWnd;
        if (busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
    }

    public override void Do(SP2Packet respond)
    {
        if (userManager == null ||
            friendsWnd == null ||
            friendlyMatchWnd == null ||
            busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        SubType subType = (SubType)respond.PopInt();

        // Every mapped error closes the friendly-match window after showing its message. The
        // message is shown first, through the window that is then hidden.
        if (textTypes.ContainsKey(subType))
        {
            friendlyMatchWnd.Message(MonoSingleton<TextManager>.Instance.GetValue((TextType)textTypes[subType]), MessageWnd.Type.Ok);
            friendlyMatchWnd.Hide();
        }

        // These checks are separate ifs, not else-ifs, but each subtype matches at most one
        // handler.
        if (subType == SubType.Accept)
        {
            Accept();
        }

        if (subType == SubType.Request)
        {
            Request(respond);
        }

        if (subType == SubType.Reject)
        {
            Reject(respond);
        }

        // This runs after every subtype, including ErrorCreateRoom and unknown values, so the busy
        // window never stays open after a reply.
        busyWnd.Hide();
    }

    /// <summary>
    /// Closes both the friends window and the match window once the match is accepted.
    /// </summary>
    private void Accept()
    {
        friendsWnd.Hide();
        friendlyMatchWnd.Hide();
    }

    /// <summary>
    /// The account that sent the request is looked up among the current user's friends for its
    /// display name and passed on, so the accept window can reply to that account.
    /// </summary>
    private void Request(SP2Packet respond)
    {
        int acceptAccount = respond.PopInt();
        friendlyMatchWnd.ShowAccept(userManager.Friends.GetFriendName(userManager.MyAccount, acceptAccount), acceptAccount);
    }

    /// <summary>
    /// The rejecting account's friend name is inserted into the formatted reject text before the
    /// window closes.
    /// </summary>
    private void Reject(SP2Packet respond)
    {
        int account = respond.PopInt();
        friendlyMatchWnd.Message(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionFriendlyMatch_Reject01), userManager.Friends.GetFriendName(userManager.MyAccount, account)), MessageWnd.Type.Ok);
        friendlyMatchWnd.Hide();
    }
}
