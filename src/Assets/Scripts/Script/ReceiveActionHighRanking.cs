/// <summary>
/// Fills the ranking window with high-rank entries that may arrive over several packets. Each
/// packet has a subtype, a count, and that many entries of name, account, rank, wins, losses and
/// character id. Continue means more packets follow, so the busy window stays up. Empty adds a
/// placeholder row, and both Empty and End hide the busy window and switch the view from the lobby
/// to the ranking window.
/// </summary>
public class ReceiveActionHighRanking : ReceiveAction
{
    private enum SubType
    {
        Empty,
        Continue,
        End,
    };

    private BusyWnd busyWnd;
    private RankingWnd rankingWnd;

    public ReceiveActionHighRanking() { }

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
    }

    public override void Do(SP2Packet respond)
    {
        if (busyWnd == null || rankingWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        SubType subType = (SubType)respond.PopInt();

        int dataSize = respond.PopInt();
        for (int i = 0; i < dataSize; ++i)
        {
            string name = "";
            respond.PopString(out name);
            int account = respond.PopInt();
            int rank = respond.PopInt();
            int win = respond.PopInt();
            int lose = respond.PopInt();
            int characterId = respond.PopInt();
            rankingWnd.AddHighRanks(name, account, rank, win, lose, characterId);
        }

        // A Continue packet leaves the busy window up and the view unchanged until the last packet
        // arrives.
        if ( subType == SubType.Continue )
        {
            return;
        }

        if (subType == SubType.Empty)
        {
            // The placeholder row uses -1 for its account, rank, loss count and character id, and
            // 0 for wins.
            rankingWnd.AddHighRanks(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionHighRanking_Do01), -1, -1, 0, -1, -1);
        }

        busyWnd.Hide();
        rankingWnd.Change(WndType.Lobby, WndType.Ranking);
    }
}
