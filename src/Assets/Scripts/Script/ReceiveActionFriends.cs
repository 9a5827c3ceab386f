/*
 * Processes friend-list replies: adding, deleting and promoting friends, search results,
 * suggestions, online status and profile info. Init loads the user manager and the error-text
 * table. InitWnd finds the lobby, friends and busy windows, and the four child windows under the
 * friends window. Do reads a subtype int, shows any mapped error text, and calls the handler that
 * reads the rest of the packet. It then hides the busy window, except during suggestion batches,
 * and recomputes the pending-request badge on the friends and lobby windows. CreateFriendsData
 * defines the friend record layout that Add, Search and suggestions share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReceiveActionFriends : ReceiveAction
{
    private enum SubType
    {
        Add,
        Delete,
        Update,
        Search,
        SearchError,
        SearchExist,
        ErrorFull,
        Error,
        SearchSelf,
        SendCurrentConnect,
        SuggestedError,
        SuggestedSucced,
        ErrorInfo,
        Info,
    };

    private UserManager userManager;
    private FriendsWnd friendsWnd;
    private FriendsSearchWnd friendsSearchWnd;
    private LobbyWnd lobbyWnd;
    private BusyWnd busyWnd;
    private MyFriendsWnd myFriendsWnd;
    private FriendsAcceptWnd friendsAcceptWnd;
    private FriendsRequestWnd friendsRqeustWnd;
    /// <summary>
    /// Subtypes listed here only show a text. The ids are cast to TextType when used.
    /// </summary>
    private Dictionary<SubType, int> textTypes = new Dictionary<SubType, int>();

    public ReceiveActionFriends() { }

    public override void Init()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        textTypes.Add(SubType.SearchError, 2112);
        textTypes.Add(SubType.SearchExist, 2113);
        textTypes.Add(SubType.Error, 2114);
        textTypes.Add(SubType.SearchSelf, 2117);
        textTypes.Add(SubType.ErrorInfo, 2118);
    }

    public override void InitWnd()
    {
        TopWnd wnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (wnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        lobbyWnd = wnd.FindChild(WndType.Lobby) as LobbyWnd;
        if (lobbyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        friendsWnd = wnd.FindChild(WndType.Friends) as FriendsWnd;
        if (friendsWnd == null)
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

        // These four windows are looked up under the friends window, not the top window, so the
        // friends window must be found first.
        friendsSearchWnd = friendsWnd.FindChild(WndType.FriendsSerach) as FriendsSearchWnd;
        if (friendsSearchWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        myFriendsWnd = friendsWnd.FindChild(WndType.MyFriends) as MyFriendsWnd;
        if (myFriendsWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        friendsAcceptWnd = friendsWnd.FindChild(WndType.FriendsAccept) as FriendsAcceptWnd;
        if (friendsAcceptWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        friendsRqeustWnd = friendsWnd.FindChild(WndType.FriendsRequest) as FriendsRequestWnd;
        if (friendsRqeustWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }
    }

    public override void Do(SP2Packet respond)
    {
        if (userManager == null ||
            friendsWnd == null ||
            busyWnd == null ||
            friendsSearchWnd == null ||
            myFriendsWnd == null ||
            friendsAcceptWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        SubType subType = (SubType)respond.PopInt();

        // A mapped error shows its message and then still falls through to the else-if chain,
        // which has no branch for these subtypes.
        if (textTypes.ContainsKey(subType))
        {
            friendsWnd.Message(MonoSingleton<TextManager>.Instance.GetValue((TextType)textTypes[subType]), MessageWnd.Type.Ok);
        }

        if (subType == SubType.Add)
        {
            Add(respond);
        }
        else if (subType == SubType.Delete)
        {
            Delete(respond);
        }
        else if (subType == SubType.Update)
        {
            Update(respond);
        }
        else if (subType == SubType.Search)
        {
            SearchSuccess(respond);
        }
        else if (subType == SubType.ErrorFull)
        {
            ErrorFull(respond);
        }
        else if (subType == SubType.SendCurrentConnect)
        {
            ReceiveCurrentConnect(respond);
        }
        else if (subType == SubType.SuggestedSucced)
        {
            SuggestSucced(respond);
        }
        else if (subType == SubType.Info)
        {
            Info(respond);
        }

        // Suggestions come in a series of packets, so the busy window stays up until SuggestSucced
        // sees the last index.
        if (subType != SubType.SuggestedSucced)
        {
            busyWnd.Hide();
        }

        // The badge is recomputed after every subtype, including errors, because any reply may
        // have changed the number of waiting requests.
        TogglePresentNew();
    }

    /// <summary>
    /// Reads a count and then that many friend records. If any add fails, the method logs and
    /// returns, so the remaining records are not read and the windows are not refreshed.
    /// </summary>
    private void Add(SP2Packet respond)
    {
        int dataNum = respond.PopInt();
        for (int i = 0; i < dataNum; ++i)
        {
            FriendsData data = CreateFriendsData(respond);

            if (!userManager.Friends.Add(userManager.MyAccount, data))
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }
        }

        ReNewWnd();
    }

    /// <summary>
    /// The field order must match the server: account, connect flag, type, max level, wins,
    /// character id, name, year, month, day, hour, minute, then the show-level flag. Seconds are
    /// fixed at 0. The DateTime constructor throws ArgumentOutOfRangeException for invalid parts,
    /// such as month 0.
    /// </summary>
    private FriendsData CreateFriendsData(SP2Packet respond)
    {
        int account = respond.PopInt();
        int currentConnect = respond.PopInt();
        int type = respond.PopInt();
        int maxLevel = respond.PopInt();
        int winCount = respond.PopInt();
        int characterId = respond.PopInt();
        string name;
        respond.PopString(out name);

        int year = respond.PopInt();
        int month = respond.PopInt();
        int day = respond.PopInt();
        int hour = respond.PopInt();
        int minute = respond.PopInt();

        bool isMaxLevelView = respond.PopBool();

        DateTime date = new DateTime(year, month, day, hour, minute, 0);

        return new FriendsData(account, currentConnect, type, maxLevel, winCount, characterId, name, date, isMaxLevelView);
    }

    /// <summary>
    /// Refreshes each friends child window that is currently open, then updates the friend count.
    /// </summary>
    private void ReNewWnd()
    {
        // Accept
        ShowFriendWnd(WndType.FriendsAccept);

        // Request
        ShowFriendWnd(WndType.FriendsRequest);

        // Search
        ShowFriendWnd(WndType.FriendsSerach);

        // MyFriends
        ShowFriendWnd(WndType.MyFriends);

        friendsWnd.ReNewMyFriendsNum();
    }

    /// <summary>
    /// A child window is redrawn by hiding and showing it again, and only if it is already visible,
    /// so a refresh never opens a closed tab.
    /// </summary>
    private void ShowFriendWnd(WndType wndType)
    {
        if (!friendsWnd.IsShowChild(wndType))
        {
            return;
        }

        friendsWnd.HideChild(wndType);
        friendsWnd.ShowChild(wndType);
    }

    private void Delete(SP2Packet respond)
    {
        int deleteAccount = respond.PopInt();
        userManager.Friends.Remove(userManager.MyAccount, deleteAccount);

        // 뷰 리뉴얼
        ReNewWnd();
    }

    /// <summary>
    /// Changes the account's stored type to Friend, for example once a waiting request has been
    /// accepted.
    /// </summary>
    private void Update(SP2Packet respond)
    {
        int updateAccount = respond.PopInt();
        userManager.Friends.SetType(userManager.MyAccount, updateAccount, (int)FriendsData.Type.Friend);
        ReNewWnd();
    }

    private void SearchSuccess(SP2Packet respond)
    {
        FriendsData data = CreateFriendsData(respond);
        friendsSearchWnd.SetSearchData(data);
    }

    /// <summary>
    /// The packet says which list is full. Friend and AcceptWait each get their own text, and any
    /// other type shows nothing.
    /// </summary>
    private void ErrorFull(SP2Packet respond)
    {
        FriendsData.Type type = (FriendsData.Type)respond.PopInt();
        if (type == FriendsData.Type.Friend)
        {
            friendsWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionFriends_Do04), MessageWnd.Type.Ok);
        }
        else if (type == FriendsData.Type.AcceptWait)
        {
            friendsWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionFriends_Do05), MessageWnd.Type.Ok);
        }
    }

    /// <summary>
    /// Every friend is first marked offline, then only the listed accounts are marked online. For
    /// example, a list of [5, 9] leaves just those two connected.
    /// </summary>
    private void ReceiveCurrentConnect(SP2Packet respond)
    {
        userManager.Friends.ResetCurrentConnect(userManager.MyAccount);

        int dataSize = respond.PopInt();
        for (int i = 0; i < dataSize; ++i)
        {
            int account = respond.PopInt();
            userManager.Friends.SetCurrentConnect(userManager.MyAccount, account, true);
        }

        myFriendsWnd.SetView(MyFriendsWnd.ViewType.ButtonTabLogoutDate);
    }

    /// <summary>
    /// Index 1 starts a new suggestion list by clearing the old one, and index 30 ends it by hiding
    /// the busy window and refreshing the views. For example, packets 1 to 30 build a list of 30.
    /// The busy window is hidden only when index 30 arrives.
    /// </summary>
    private void SuggestSucced(SP2Packet respond)
    {
        int index = respond.PopInt();
        if (index == 1)
        {
            friendsSearchWnd.SuggestDataClear();
        }

        FriendsData data = CreateFriendsData(respond);
        friendsSearchWnd.AddSuggestedData(data);

        if (index == 30)
        {
            busyWnd.Hide();
            ReNewWnd();
        }
    }

    /// <summary>
    /// Reads nine ints in this fixed order and passes them unchanged to the profile view.
    /// </summary>
    private void Info(SP2Packet respond)
    {
        int playerGameId = respond.PopInt();
        int playerMasterVictory = respond.PopInt();
        int playerMasterDefeat = respond.PopInt();
        int playerRankVictory = respond.PopInt();
        int playerRankDefeat = respond.PopInt();
        int playerTotalExp = respond.PopInt();
        int playerMasterLevel = respond.PopInt();
        int playerInfomationIsView = respond.PopInt();
        int playerLastLoginTime = respond.PopInt();

        myFriendsWnd.ShowFriendsInfo(playerGameId, playerMasterVictory, playerMasterDefeat, playerRankVictory, playerRankDefeat, playerTotalExp, playerMasterLevel, playerInfomationIsView, playerLastLoginTime);
    }

    /// <summary>
    /// Counts friends still in the AcceptWait state. Any nonzero count turns the badge on in both
    /// the friends window and the lobby.
    /// </summary>
    private void TogglePresentNew()
    {
        int presentCount = userManager.Friends.GetTypeAmmount(userManager.MyAccount, (int)FriendsData.Type.AcceptWait);
        if (presentCount == 0)
        {
            friendsWnd.FriendsNew(false);
            lobbyWnd.FriendsNew(false);
        }
        else
        {
            friendsWnd.FriendsNew(true);
            lobbyWnd.FriendsNew(true);
        }
    }
}
