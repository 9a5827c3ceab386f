/*
 * Shows a player's deck, requested from either the ranking window or the friends window. InitWnd
 * finds the busy, ranking, friends and message windows, and a deck window under each of the
 * ranking and friends windows. Do checks the subtype first, then reads the badge, league, deck
 * name and exactly 24 cards. It fills whichever deck window belongs to the visible parent,
 * checking ranking before friends. Every error path ends in ErrorMessage, which shows a message
 * and hides the busy window.
 */
using System.Collections.Generic;

public class ReceiveActionHighRankDeck : ReceiveAction
{
    public enum SubType
    {
        Succeed,
        Error
    };

    private BusyWnd busyWnd;
    private MessageWnd messageWnd;
    /// <summary>
    /// Two instances of the same window type: one under the ranking window, one under the friends
    /// window.
    /// </summary>
    private HighRankDeckWnd highRankDeck;
    private HighRankDeckWnd friendsRankDeck;

    private RankingWnd rankingWnd;
    private FriendsWnd friendsWnd;

    public ReceiveActionHighRankDeck() { }

    /// <summary>
    /// No setup is needed here; every dependency is a window found in InitWnd.
    /// </summary>
    public override void Init()
    {
    }

    public override void InitWnd()
    {
        TopWnd wnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (wnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        busyWnd = wnd.Find(WndType.Busy) as BusyWnd;
        if (busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        rankingWnd = wnd.Find(WndType.Ranking) as RankingWnd;
        if (rankingWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        highRankDeck = rankingWnd.FindChild(WndType.HighRankDeck) as HighRankDeckWnd;
        if (highRankDeck == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        friendsWnd = wnd.Find(WndType.Friends) as FriendsWnd;
        if (friendsWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        friendsRankDeck = friendsWnd.FindChild(WndType.HighRankDeck) as HighRankDeckWnd;
        if (friendsRankDeck == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        messageWnd = wnd.FindChild(WndType.Message) as MessageWnd;
        if (messageWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }
    }

    public override void Do(SP2Packet respond)
    {
        if (busyWnd == null || highRankDeck == null || messageWnd == null || friendsRankDeck == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        int subType = respond.PopInt();

        // An Error reply returns before reading anything else from the packet.
        if (subType == (int)SubType.Error)
        {
            ErrorMessage();
            return;
        }

        List<CardData> cardList = new List<CardData>();

        int playerBadge = respond.PopInt();
        int playerLeague = respond.PopInt();
        string playerDeckName = "";
        respond.PopString(out playerDeckName);

        // The deck size is fixed at 24. Each card is read as an id followed by a type.
        for (int i = 0; i < 24; i++)
        {
            CardData card = new CardData();
            card.Id = respond.PopInt();
            card.Type = respond.PopInt();

            cardList.Add(card);
        }

        // The ranking window wins if both are shown. If neither is shown, the deck is read but
        // discarded, and only the busy window is hidden.
        if (rankingWnd.IsShow())
        {
            // If Add fails, ErrorMessage hides the busy window, so returning here skips both the
            // show and the hide below.
            if (!highRankDeck.Add(playerBadge, playerLeague, playerDeckName, cardList))
            {
                ErrorMessage();
                return;
            }

            highRankDeck.Show();
        }
        else if (friendsWnd.IsShow())
        {
            if (!friendsRankDeck.Add(playerBadge, playerLeague, playerDeckName, cardList))
            {
                ErrorMessage();
                return;
            }

            friendsRankDeck.Show();
        }

        busyWnd.Hide();
    }

    private void ErrorMessage()
    {
        if (busyWnd == null || messageWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionHighRankDeck_Do01), MessageWnd.Type.Ok);
        busyWnd.Hide();
    }
}
