// Stand-in for the game server: a friendly match (StageManager.GameType.TypeFriendlyMatch) between two friends, each
// on their own connection. The accepted invitation (Social.cs) makes the match from each player's selected deck and
// leader and sends ServerJoin to both, which ReceiveActionJoin reads as the start of a match; from there it runs as any
// other match (Battle.cs). The wire carries the first player's map indices; the second player's client mirrors them
// (MapIndexChanger), so each player sees its own leader at its own side of the board.
using System.Linq;

public partial class Server
{
	// ReceiveActionFriendlyMatch's sub type when the match can't be made.
	private const int MatchErrorCreateRoom = 6;

	// The inviter's side is the match's first side (PlayerFirst: the inviter plays first); both players must be on
	// their connections, out of any other match, with a full deck.
	private void StartFriendlyMatch(Account inviter, Account accepter)
	{
		Connection one = GameConnection(inviter), two = GameConnection(accepter);
		Match m = NewMatch(GameTypeFriendly, inviter);
		m.ai = new Match.Side { account = accepter.id, name = accepter.name, owner = accepter, nation = accepter.nation, rankType = accepter.rank[1] };
		if (one == null || two == null || InMatch(inviter) || InMatch(accepter) || !Deal(m, m.me) || !Deal(m, m.ai))
		{
			SendTo(inviter, Packet(ServerPacketID.ServerFriendlyMatch, MatchErrorCreateRoom));
			SendTo(accepter, Packet(ServerPacketID.ServerFriendlyMatch, MatchErrorCreateRoom));
			return;
		}
		m.first = (PlayerFirst ?? random.Next(2) == 0) ? m.me : m.ai;
		m.me.connection = one;
		m.ai.connection = two;
		inviter.match = accepter.match = m;
		SendJoin(m);
	}

	private Connection GameConnection(Account a)
	{
		return connections.FirstOrDefault(c => c.Account == a && c.Connected);
	}

	private static bool InMatch(Account a)
	{
		return a.match != null && !a.match.over;
	}

	// The player's selected leader and deck, the deck shuffled into the stack. Card ids are the account's, which the
	// server gives out once across all accounts, so the two sides' units never share an id.
	private static bool Deal(Match m, Match.Side side)
	{
		Account a = side.owner;
		Account.Deck deck = a.decks.FirstOrDefault(d => d.id == a.selectDeckId);
		Account.Card leader = a.leaders.FirstOrDefault(l => l.id == a.selectLeaderId);
		if (deck == null || deck.cards.Count != DeckSize || leader == null) return false;
		side.leader = m.Add(side, leader.id, (Identifier.Type)leader.type);
		foreach (Account.Card card in deck.cards) side.stack.Add(m.Add(side, card.id, (Identifier.Type)card.type));
		Shuffle(side.stack, m.random);
		return true;
	}
}
