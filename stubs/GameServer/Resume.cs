// Stand-in for the game server: a match resumed after the player's connection went and came back. The match is kept
// (Battle.cs OnTurnTimer ends it after ResumeSeconds); at the next login the lobby data says so (ServerResume Start),
// the lobby asks for it (ClientResume First): the opponent and both sides' card types, to load as at a join; when they
// are loaded (ClientResume Second) the leaders (ServerReady) and the match as it stands (ServerResume Data).
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Server
{
	// ReceiveActionResume's sub types; SendActionResume's; ReceiveActionReady's sub type for a resumed match.
	private const int ResumeStart = 0, ResumeData = 1, ResumeError = 2;
	private const int ResumeFirst = 0, ResumeSecond = 1;
	private const int ReadyResume = 1;

	partial void AddResumeHandlers()
	{
		handlers[ClientPacketID.ClientResume] = OnResume;
	}

	// A match that has started and still runs, whose side's player is not on it now.
	private static Match.Side ResumableSide(Account a)
	{
		Match m = a.match;
		if (m == null || m.over || !m.ready) return null;
		Match.Side side = m.Players.FirstOrDefault(s => s.owner == a);
		return side != null && (side.connection == null || !side.connection.Connected) ? side : null;
	}

	partial void SendResumeData(Connection c, Account a)
	{
		if (ResumableSide(a) != null) c.Send(Packet(ServerPacketID.ServerResume, ResumeStart));
	}

	private void OnResume(Connection c, SP2Packet p)
	{
		int sub = p.PopInt();
		Account a = c.Account;
		Match m = a == null ? null : a.match;
		Match.Side side = a == null ? null : (sub == ResumeFirst ? ResumableSide(a) : m != null && !m.over ? m.SideOf(c) : null);
		if (side == null || (sub == ResumeSecond && side.connection != c))
		{
			c.Send(Packet(ServerPacketID.ServerResume, ResumeError));
			return;
		}
		Match.Side other = m.Other(side);
		if (sub == ResumeFirst)
		{
			// as at a join: the opponent and my card types, the client-side AI's part, then the map and the
			// opponent's card types (the resuming client does not ask for them)
			side.connection = c;
			int sentType = m.ranked ? GameTypeNormal : m.gameType;
			int challengeLevel = m.gameType == GameTypeChallenge ? m.level : a.challengeLevel;
			int trainingLevel = m.gameType == GameTypeTraining ? m.level : a.trainingLevel;
			c.Send(Packet(ServerPacketID.ServerJoin, Ok, true, challengeLevel, trainingLevel, 0, sentType,
				1, other.account, other.name, other.rankType, other.nation, CardTypes(side)));
			if (other.ai) c.Send(Packet(ServerPacketID.ServerAI, AIStart, sentType, AILevel, 0));
			c.Send(Packet(ServerPacketID.ServerLoadMapAndCardTypes, Ok, m.mapType, CardTypes(other)));
			return;
		}
		Match.Side second = m.Second;
		c.Send(Packet(ServerPacketID.ServerReady, ReadyResume, m.first.account, m.first.leader.id, m.first.leader.type,
			second.leader.id, second.leader.type));
		c.Send(Packet(ServerPacketID.ServerResume, ResumeData, ResumeValues(m, side)));
	}

	// ServerResume Data: my hand; the turn (whose, which, its time, the seconds gone); each side's hand, field, grave
	// and mana; the buffs of the units on the field (ResumeBuffs: i id, i type of what gave it, i live, i value); my
	// units on the field (the leader too), with what each may still do this turn, its skill's energy and where its turn
	// began; the opponent's; the units waiting behind another (ResumeSuspends: the one that stands for it); the items
	// (the unit that placed it, its type, whether it is mine, its tile and turns).
	private List<object> ResumeValues(Match m, Match.Side side)
	{
		Match.Side other = m.Other(side);
		List<object> values = new List<object>();
		values.Add(side.hand.Count);
		values.AddRange(side.hand.Select(u => new object[] { u.id, u.type }));
		int elapsed = m.active == null ? 0 : Math.Max(0, TurnSeconds - (int)Math.Ceiling((m.turnEnd - DateTime.UtcNow).TotalSeconds) + 1);
		values.Add(new object[] { m.active == null ? m.first.account : m.active.account, m.turn, TurnSeconds, Math.Min(elapsed, TurnSeconds) });
		values.Add(2);
		foreach (Match.Side s in new[] { side, other })
		{
			List<Match.Unit> cards = s.units.Where(u => !u.IsLeader).ToList();
			values.Add(new object[] { s.account, s.hand.Count, cards.Count(u => u.Alive), cards.Count(u => u.place == Match.Place.Grave), s.mana });
		}
		List<Match.Unit> field = m.units.Values.Where(u => u.Alive).ToList();
		List<object[]> buffs = field.SelectMany(u => u.buffs.Select(b => new object[] { u.id, b.type, b.live, b.value })).ToList();
		values.Add(buffs.Count);
		values.AddRange(buffs);
		List<Match.Unit> mine = side.units.Where(u => u.Alive).ToList();
		values.Add(mine.Count);
		bool acts = m.active == side;
		values.AddRange(mine.Select(u => new object[] { side.account, u.id, u.type, u.attack, u.health, u.move, u.mapIndex, u.departure == -1 ? u.mapIndex : u.departure,
			acts && !u.attacked, acts && !((u.attacked || u.skilled) && u.departure != -1 && u.mapIndex != u.departure), acts && !u.skilled, u.data.mana, u.energy, 0 }));
		List<Match.Unit> theirs = other.units.Where(u => u.Alive).ToList();
		values.Add(theirs.Count);
		values.AddRange(theirs.Select(u => new object[] { other.account, u.id, u.type, u.attack, u.health, u.mapIndex, 0 }));
		List<Match.Unit> waiting = m.units.Values.Where(u => u.place == Match.Place.Suspend && u.standIn != null && u.standIn.Alive).ToList();
		values.Add(waiting.Count);
		values.AddRange(waiting.Select(u => new object[] { u.side.account, u.id, u.type, u.attack, u.health, u.move, u.standIn.id }));
		values.Add(m.items.Count);
		values.AddRange(m.items.Select(i => new object[] { i.owner, i.type, i.side == side, i.mapIndex, i.live }));
		return values;
	}
}
