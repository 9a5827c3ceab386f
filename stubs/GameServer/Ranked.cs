// Stand-in for the game server: ranked matches. The lobby's battle (a normal join) of a player past the lobby tutorial
// opens a room: the player waits there for an opponent, another player who joins, or, after the wait that the game's AI
// match data gives for the player's rank points (Assets/x/xaimatch, which the client's loading shows), the AI opponent;
// the client sees either as a normal match (ReceiveActionJoin: Succeed without an opponent, then Enter or EnterAI).
// A player in a battle against the AI whose client shows the search going on (ReceiveActionAI: late in the tutorial,
// from its fifth challenge stage on) is found too: the server offers it the room (ServerReserve), the client takes it
// (ClientReserve), and when the battle ends the client goes back to the lobby and into the ranked match.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

public partial class Server
{
	private const int JoinEnter = 1, JoinEnterAI = 2, JoinError = 3;	// ReceiveActionJoin's sub types

	// A player waiting for a ranked opponent; the battler it was offered to, once offered; whether that one took it.
	private class Room
	{
		public int id;
		public Account owner;
		public Connection connection;
		public Timer aiTimer;
		public Account offered;
		public bool taken;
	}

	private readonly List<Room> rooms = new List<Room>();
	private int nextRoomId = 1;

	partial void AddRankedHandlers()
	{
		handlers[ClientPacketID.ClientReserve] = OnReserve;
	}

	// The tutorial's battles stay battles against the AI; a player past the tutorial plays ranked matches.
	private static bool PlaysRanked(Account a)
	{
		return a.tutorialStage == (int)TutorialStage.TutorialStageType.End;
	}

	private void JoinRanked(Connection c, Account a)
	{
		rooms.RemoveAll(r => r.offered == null && !r.connection.Connected);
		Account.Deck deck = a.decks.FirstOrDefault(d => d.id == a.selectDeckId);
		if (deck == null || deck.cards.Count != DeckSize || !a.leaders.Any(l => l.id == a.selectLeaderId) || rooms.Any(r => r.owner == a && r.connection != null))
		{
			c.Send(Packet(ServerPacketID.ServerJoin, JoinError, 0));
			return;
		}
		Room waiting = rooms.FirstOrDefault(r => r.offered == null);
		if (waiting != null)
		{
			rooms.Remove(waiting);
			waiting.aiTimer.Dispose();
			StartRanked(waiting.owner, waiting.connection, a, c);
			return;
		}
		// No opponent yet: the client loads its own cards and waits.
		Room room = new Room { id = nextRoomId++, owner = a, connection = c };
		rooms.Add(room);
		List<int> types = new List<int> { a.leaders.First(l => l.id == a.selectLeaderId).type };
		types.AddRange(deck.cards.Select(card => card.type).Distinct());
		c.Send(Packet(ServerPacketID.ServerJoin, Ok, true, a.challengeLevel, a.trainingLevel, 0, GameTypeNormal, 0, types.Count, types));
		Connection battler = connections.FirstOrDefault(x => x.Connected && Searching(x.Account));
		if (battler == null)
		{
			WaitForAI(room);
			return;
		}
		room.offered = battler.Account;
		battler.Send(Packet(ServerPacketID.ServerReserve, room.id));
	}

	// A player in a battle against the AI whose client tells it that the search for an opponent goes on.
	private bool Searching(Account a)
	{
		Match m = a == null ? null : a.match;
		return m != null && !m.over && m.gameType == GameTypeAI && !m.ranked && !rooms.Any(r => r.offered == a) &&
			a.tutorialStage >= (int)TutorialStage.TutorialStageType.ChallengeBeginning05;
	}

	// The AI opponent enters after the wait that the AI match data gives for the player's rank points (the first
	// entry whose point is not below them, as the client's XmlAIMatchManager reads it).
	private void WaitForAI(Room room)
	{
		XmlAIMatch data = GameData<XmlAIMatch>("x/xaimatch");
		XmlAIMatch.RankSecond wait = data.rankSeconds.FirstOrDefault(r => room.owner.rank[0] <= r.point);
		room.offered = null;
		room.aiTimer = new Timer(_ => EnterAI(room), null, (wait == null ? 60 : wait.second) * 1000, Timeout.Infinite);
	}

	private void EnterAI(Room room)
	{
		lock (state)
		{
			if (room.offered != null || !rooms.Remove(room) || !room.connection.Connected) return;
			Account a = room.owner;
			Match m = NewAIMatch(a);
			if (m == null)
			{
				room.connection.Send(Packet(ServerPacketID.ServerJoin, JoinError, 0));
				return;
			}
			m.ranked = true;
			m.ai.rankType = a.rank[1];
			m.me.connection = room.connection;
			a.match = m;
			room.connection.Send(Packet(ServerPacketID.ServerJoin, JoinEnterAI, true, m.ai.account, m.ai.name, m.ai.rankType, m.ai.nation, 0));
			room.connection.Send(Packet(ServerPacketID.ServerAI, AIStart, GameTypeNormal, AILevel, 0));
			if (turnTimer == null) turnTimer = new Timer(_ => OnTurnTimer(), null, 500, 500);
		}
	}

	// The ranked match between the player who waited (its client hears that the opponent entered) and the one who
	// comes (its client joins the match with the opponent).
	private void StartRanked(Account waited, Connection waiting, Account comes, Connection coming)
	{
		Match m = NewMatch(GameTypeNormal, waited);
		m.ranked = true;
		m.ai = new Match.Side { account = comes.id, name = comes.name, owner = comes, nation = comes.nation, rankType = comes.rank[1] };
		if (!Deal(m, m.me) || !Deal(m, m.ai))
		{
			waiting.Send(Packet(ServerPacketID.ServerJoin, JoinError, 0));
			coming.Send(Packet(ServerPacketID.ServerJoin, JoinError, 0));
			return;
		}
		m.first = (PlayerFirst ?? random.Next(2) == 0) ? m.me : m.ai;
		m.me.connection = waiting;
		m.ai.connection = coming;
		waited.match = comes.match = m;
		waiting.Send(Packet(ServerPacketID.ServerJoin, JoinEnter, true, comes.id, comes.name, comes.rank[1], comes.nation, 0));
		coming.Send(Packet(ServerPacketID.ServerJoin, Ok, true, comes.challengeLevel, comes.trainingLevel, 0, GameTypeNormal,
			1, waited.id, waited.name, waited.rank[1], waited.nation, CardTypes(m.ai)));
		if (turnTimer == null) turnTimer = new Timer(_ => OnTurnTimer(), null, 500, 500);
	}

	// ClientReserve: the battler takes the room it was offered; the ranked match follows its battle.
	private void OnReserve(Connection c, SP2Packet p)
	{
		int id = p.PopInt();
		Room room = rooms.Find(r => r.id == id && r.offered != null && r.offered == c.Account);
		if (room == null) return;
		room.taken = true;
		if (c.Account.match == null || c.Account.match.over) Rematch(room);
	}

	// At the end of a match: a player who took a room goes on to its ranked match.
	private void RematchAfter(Match m)
	{
		foreach (Match.Side side in m.Players)
		{
			Room room = rooms.Find(r => r.taken && r.offered == side.owner);
			if (room != null) Rematch(room);
		}
	}

	// The battle's result showed as the reservation's (ReserveWnd); the client leaves the battle for the ranked match
	// (back to the lobby only, if the room's player has gone). If the battler has gone, the room's player waits on.
	private void Rematch(Room room)
	{
		Account a = room.offered;
		Connection c = GameConnection(a);
		bool waits = room.connection != null && room.connection.Connected;
		if (c == null)
		{
			if (waits) WaitForAI(room);
			else rooms.Remove(room);
			return;
		}
		rooms.Remove(room);
		if (a.match != null) a.match.over = true;
		a.match = null;
		c.Send(Packet(ServerPacketID.ServerLeave, Ok));
		if (waits) StartRanked(room.owner, room.connection, a, c);
	}

	// A player who gives up waiting (ClientLeave from the loading's cancel button) leaves the room; a room offered to
	// a battler stays, without its player, until the battle ends.
	private bool LeaveRoom(Connection c)
	{
		Room room = rooms.Find(r => r.owner == c.Account && r.connection == c);
		if (room == null) return false;
		if (room.aiTimer != null) room.aiTimer.Dispose();
		if (room.offered == null) rooms.Remove(room);
		else room.connection = null;
		c.Send(Packet(ServerPacketID.ServerLeave, Ok));
		return true;
	}
}
