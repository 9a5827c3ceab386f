// Stand-in for the game server: a match against the AI opponent. The server pairs the player with the AI (the
// client's own AI code plays it: its requests come over the same connection with the AI's unit ids), relays each
// action back as the client's receive actions read it, keeps the match (Match.cs), and ends it as the client's own
// packets tell: a surrender, a leave, a leader at zero health.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

public partial class Server
{
	// Who plays first: null tosses a coin. Turn and mulligan times in seconds. AI level 1..4 (4 plays its best).
	public bool? PlayerFirst;
	public int TurnSeconds = 60;
	public int StartCardSeconds = 30;
	public int AILevel = 4;
	// A seed for the matches' shuffles and map (null: random). How often a dying unit leaves an item, in percent
	// (null: as its data's createItemRate says).
	public int? MatchSeed;
	public int? ItemDropPercent;

	private const int GameTypeAI = 3;				// StageManager.GameType.TypeAI
	private const int AIStart = 0, AIDraw = 1;		// ReceiveActionAI's sub types
	private const int Ok = 0, Error = 1;
	private const int FirstAIUnitId = 1000000;
	private const int WinExp = 30, DefeatExp = 10, WinGold = 30, DefeatGold = 10;
	private Timer turnTimer;

	// The AI opponent's deck and leader.
	private static readonly Identifier.Type aiLeader = Identifier.Type.LeaderWomanBeginner;

	partial void AddBattleHandlers()
	{
		handlers[ClientPacketID.ClientJoin] = OnJoin;
		handlers[ClientPacketID.ClientLoadMapAndCardTypes] = OnLoadMapAndCardTypes;
		handlers[ClientPacketID.ClientReady] = OnReady;
		handlers[ClientPacketID.ClientStartCardChange] = OnStartCardChange;
		handlers[ClientPacketID.ClientStartCardComplete] = OnStartCardComplete;
		handlers[ClientPacketID.ClientTurnStart] = OnTurnStart;
		handlers[ClientPacketID.ClientTurnComplete] = OnTurnComplete;
		handlers[ClientPacketID.ClientSummon] = OnSummon;
		handlers[ClientPacketID.ClientMagic] = OnMagic;
		handlers[ClientPacketID.ClientMove] = OnMove;
		handlers[ClientPacketID.ClientAttack] = OnAttack;
		handlers[ClientPacketID.ClientSkill] = OnSkill;
		handlers[ClientPacketID.ClientSkillCancel] = OnSkillCancel;
		handlers[ClientPacketID.ClientSyncUnit] = OnSyncUnit;
		handlers[ClientPacketID.ClientSurrender] = OnSurrender;
		handlers[ClientPacketID.ClientLeave] = OnLeave;
		// Relays to a human opponent: the AI needs none of them.
		foreach (ClientPacketID relay in new[] { ClientPacketID.ClientSelect, ClientPacketID.ClientSelectCancel,
			ClientPacketID.ClientTellUnitRange, ClientPacketID.ClientEmotion, ClientPacketID.ClientEmotionIgnore,
			ClientPacketID.ClientPingLevel })
			handlers[relay] = (c, p) => { };
	}

	// ClientJoin(i gameType, i tryType, i challengeLevel, i trainingLevel): the server pairs the player with the AI.
	private void OnJoin(Connection c, SP2Packet p)
	{
		Account a = c.Account;
		if (a == null) return;
		Account.Deck deck = a.decks.FirstOrDefault(d => d.id == a.selectDeckId);
		Account.Card leader = a.leaders.FirstOrDefault(l => l.id == a.selectLeaderId);
		if (deck == null || deck.cards.Count != 24 || leader == null)
		{
			c.Send(Packet(ServerPacketID.ServerJoin, 3, 0));
			return;
		}
		System.Random shuffle = MatchSeed.HasValue ? new System.Random(MatchSeed.Value) : random;
		Match m = new Match { connection = c, account = a, mapType = shuffle.Next(5), random = shuffle };
		m.me = new Match.Side { account = a.id, name = a.name };
		m.ai = new Match.Side { account = -a.id, name = "AI", ai = true };
		m.me.leader = m.Add(m.me, leader.id, (Identifier.Type)leader.type);
		foreach (Account.Card card in deck.cards) m.me.stack.Add(m.Add(m.me, card.id, (Identifier.Type)card.type));
		int id = FirstAIUnitId;
		m.ai.leader = m.Add(m.ai, id++, aiLeader);
		foreach (Identifier.Type type in starterCards.Concat(starterCards)) m.ai.stack.Add(m.Add(m.ai, id++, type));
		Shuffle(m.me.stack, shuffle);
		Shuffle(m.ai.stack, shuffle);
		bool playerFirst = PlayerFirst ?? random.Next(2) == 0;
		m.first = playerFirst ? m.me : m.ai;
		a.match = m;
		if (turnTimer == null) turnTimer = new Timer(_ => OnTurnTimer(), null, 500, 500);

		c.Send(Packet(ServerPacketID.ServerJoin, Ok, true, a.challengeLevel, a.trainingLevel, 0, GameTypeAI,
			1, m.ai.account, m.ai.name, a.rank[1], a.nation, CardTypes(m.me)));
		c.Send(Packet(ServerPacketID.ServerAI, AIStart, GameTypeAI, AILevel, 0));
	}

	// The card types a side brings (its leader and its deck), for the client to load.
	private static object[] CardTypes(Match.Side side)
	{
		List<int> types = new List<int> { (int)side.leader.type };
		types.AddRange(side.stack.Select(u => (int)u.type).Distinct().Where(t => !types.Contains(t)));
		return new object[] { types.Count, types };
	}

	private static void Shuffle<T>(List<T> list, System.Random shuffle)
	{
		for (int i = list.Count - 1; i > 0; --i)
		{
			int j = shuffle.Next(i + 1);
			T t = list[i];
			list[i] = list[j];
			list[j] = t;
		}
	}

	private static Match MatchOf(Connection c)
	{
		return c.Account == null ? null : c.Account.match;
	}

	private void OnLoadMapAndCardTypes(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		if (m == null)
		{
			c.Send(Packet(ServerPacketID.ServerLoadMapAndCardTypes, 2));
			return;
		}
		c.Send(Packet(ServerPacketID.ServerLoadMapAndCardTypes, Ok, m.mapType, CardTypes(m.ai)));
	}

	// Both ready (the AI always is): the leaders, then each side's start cards (the first player 3, the second 4).
	private void OnReady(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		if (m == null || m.ready)
		{
			c.Send(Packet(ServerPacketID.ServerReady, 2));
			return;
		}
		m.ready = true;
		Match.Side second = m.Second;
		c.Send(Packet(ServerPacketID.ServerReady, Ok, m.first.account, m.first.leader.id, m.first.leader.type,
			second.leader.id, second.leader.type));
		foreach (Match.Side side in new[] { m.first, second })
		{
			side.leader.place = Match.Place.Field;
			side.leader.mapIndex = side == m.first ? Match.FirstLeaderMapIndex : Match.MapWidth * Match.MapHeight - 1 - Match.FirstLeaderMapIndex;
			Draw(side, side.start, side == m.first ? 3 : 4, Match.Place.Start);
		}
		c.Send(Packet(ServerPacketID.ServerStartCard, m.me.start.Count, m.me.start.Select(u => new object[] { u.id, u.type }), StartCardSeconds));
	}

	private static void Draw(Match.Side side, List<Match.Unit> to, int count, Match.Place place)
	{
		for (int i = 0; i < count && side.stack.Count > 0; ++i)
		{
			Match.Unit unit = side.stack[0];
			side.stack.RemoveAt(0);
			unit.place = place;
			to.Add(unit);
		}
	}

	// A start card goes back into the stack for the top one; each start card once.
	private void OnStartCardChange(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		int oldId = p.PopInt();
		Match.Unit old = m == null ? null : m.me.start.FirstOrDefault(u => u.id == oldId);
		if (old == null || m.me.changed.Contains(oldId) || m.me.stack.Count == 0 || m.me.startDealt)
		{
			c.Send(Packet(ServerPacketID.ServerStartCardChange, Error));
			return;
		}
		Match.Unit drawn = m.me.stack[0];
		m.me.stack.RemoveAt(0);
		drawn.place = Match.Place.Start;
		m.me.start[m.me.start.IndexOf(old)] = drawn;
		m.me.changed.Add(drawn.id);
		old.place = Match.Place.Stack;
		m.me.stack.Insert(m.random.Next(m.me.stack.Count + 1), old);
		c.Send(Packet(ServerPacketID.ServerStartCardChange, Ok, oldId, drawn.id, drawn.type));
	}

	// The start cards become the hand (the client makes them hand units); the AI is always done.
	private void OnStartCardComplete(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		if (m == null || !m.ready || m.me.startDealt)
		{
			c.Send(Packet(ServerPacketID.ServerStartCardComplete, Error));
			return;
		}
		m.me.startDealt = true;
		foreach (Match.Unit unit in m.me.start) unit.place = Match.Place.Hand;
		m.me.hand.AddRange(m.me.start);
		c.Send(Packet(ServerPacketID.ServerStartCardComplete, Ok));
	}

	private void OnTurnStart(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		if (m == null || !m.me.startDealt || m.turn != 0) return;
		StartTurn(m, m.first);
	}

	// ServerTurn: i account, i turnTime, i n, n×(i id, i type); the AI's start cards come with its first turn (the
	// client makes drawn cards hand units), and a ServerAI Draw gives them to the AI and starts its turn.
	private void StartTurn(Match m, Match.Side side)
	{
		m.turn++;
		m.active = side;
		foreach (Match.Item item in m.items) item.live--;
		m.items.RemoveAll(item => item.live <= 0);
		side.mana = (m.turn + 1) / 2;
		List<Match.Unit> drawn = new List<Match.Unit>();
		if (!side.startDealt)
		{
			side.startDealt = true;
			drawn.AddRange(side.start);
		}
		Draw(side, drawn, m.DrawCount(), Match.Place.Hand);
		foreach (Match.Unit unit in drawn) unit.place = Match.Place.Hand;
		side.hand.AddRange(drawn.Where(u => !side.hand.Contains(u)));
		m.turnEnd = DateTime.UtcNow.AddSeconds(TurnSeconds + 1);
		m.connection.Send(Packet(ServerPacketID.ServerTurn, side.account, TurnSeconds, drawn.Count, drawn.Select(u => new object[] { u.id, u.type })));
		if (side.ai)
			m.connection.Send(Packet(ServerPacketID.ServerAI, AIDraw, drawn.Count, drawn.Select(u => new object[] { side.account, u.id })));
	}

	// The player's TurnCompleteWnd and the AI both send it on their own turn.
	private void OnTurnComplete(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		if (m == null || m.over || m.active == null)
		{
			c.Send(Packet(ServerPacketID.ServerTurnComplete, Error));
			return;
		}
		c.Send(Packet(ServerPacketID.ServerTurnComplete, Ok));
		StartTurn(m, m.Other(m.active));
	}

	// The turn's time is up: the server passes the turn. A match whose player has gone is over; with no match left
	// the clock stops.
	private void OnTurnTimer()
	{
		lock (state)
		{
			bool running = false;
			foreach (Account a in accounts.Values)
			{
				Match m = a.match;
				if (m != null && !m.connection.Connected) m.over = true;
				if (m == null || m.over) continue;
				running = true;
				if (m.active == null || DateTime.UtcNow < m.turnEnd) continue;
				try
				{
					StartTurn(m, m.Other(m.active));
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("server: turn timer: " + e);
				}
			}
			if (!running && turnTimer != null)
			{
				turnTimer.Dispose();
				turnTimer = null;
			}
		}
	}

	// A card of the side whose turn it is, from its hand, onto an empty tile, paid with its mana.
	private Match.Unit HandCard(Match m, int id, int mapIndex)
	{
		Match.Unit unit = m == null || m.over ? null : m.Find(id);
		if (unit == null || unit.place != Match.Place.Hand || unit.side != m.active || unit.side.mana < unit.data.mana) return null;
		if (mapIndex != -1 && !Match.InMap(mapIndex)) return null;
		return unit;
	}

	private void Pay(Match.Unit unit)
	{
		unit.side.mana -= unit.data.mana;
		unit.side.hand.Remove(unit);
	}

	private void OnSummon(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		int id = p.PopInt(), mapIndex = p.PopInt();
		Match.Unit unit = HandCard(m, id, mapIndex);
		if (unit == null || mapIndex == -1 || m.At(mapIndex) != null)
		{
			c.Send(Packet(ServerPacketID.ServerSummon, Error));
			return;
		}
		Pay(unit);
		unit.place = Match.Place.Field;
		unit.mapIndex = mapIndex;
		c.Send(Packet(ServerPacketID.ServerSummon, Ok, unit.side.account, unit.id, unit.type, mapIndex, unit.data.mana));
	}

	private void OnMagic(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		int id = p.PopInt(), mapIndex1 = p.PopInt(), mapIndex2 = p.PopInt();
		Match.Unit unit = HandCard(m, id, mapIndex1);
		if (unit == null || (mapIndex2 != -1 && !Match.InMap(mapIndex2)))
		{
			c.Send(Packet(ServerPacketID.ServerMagic, Error));
			return;
		}
		Pay(unit);
		unit.place = Match.Place.Grave;
		List<Match.Unit> hit = m.MagicTargets(unit);
		foreach (Match.Unit target in hit) target.health -= unit.data.skillAttacks[0];
		c.Send(Packet(ServerPacketID.ServerMagic, Ok, unit.side.account, unit.id, unit.type, mapIndex1, mapIndex2, unit.data.mana));
		foreach (Match.Unit target in hit) Die(m, target);
	}

	// A unit of the side whose turn it is, on the field.
	private static Match.Unit FieldUnit(Match m, int id)
	{
		Match.Unit unit = m == null || m.over ? null : m.Find(id);
		return unit != null && unit.Alive && unit.side == m.active ? unit : null;
	}

	private void OnMove(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		int id = p.PopInt(), mapIndex = p.PopInt();
		Match.Unit unit = FieldUnit(m, id);
		if (unit == null || !Match.InMap(mapIndex) || m.At(mapIndex) != null)
		{
			c.Send(Packet(ServerPacketID.ServerMove, Error));
			return;
		}
		unit.mapIndex = mapIndex;
		Acquire(m, unit);
		c.Send(Packet(ServerPacketID.ServerMove, Ok, id, mapIndex));
	}

	// A unit that comes onto an item takes it: the random item gives an attack, health or move buff, which the
	// client holds until the unit arrives (ServerItemRandom, then ServerItemAcquire: i mapIndex, i acquire type).
	private static readonly Identifier.Type[] randomItemBuffs = { Identifier.Type.ItemAttack, Identifier.Type.ItemHealth, Identifier.Type.ItemMove };
	private const int AcquireTypeSuccess = 1;

	private void Acquire(Match m, Match.Unit unit)
	{
		Match.Item item = m.items.Find(i => i.mapIndex == unit.mapIndex);
		if (item == null) return;
		m.items.Remove(item);
		m.connection.Send(Packet(ServerPacketID.ServerItemRandom, unit.id, randomItemBuffs[m.random.Next(randomItemBuffs.Length)]));
		m.connection.Send(Packet(ServerPacketID.ServerItemAcquire, item.mapIndex, AcquireTypeSuccess));
	}

	// The client plays the attack; the server says who dies of it (the client waits for ServerDie to let a unit die).
	private void OnAttack(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		int id = p.PopInt(), targetId = p.PopInt();
		Match.Unit unit = FieldUnit(m, id);
		Match.Unit target = m == null ? null : m.Find(targetId);
		if (unit == null || target == null || !target.Alive || target.side == unit.side)
		{
			c.Send(Packet(ServerPacketID.ServerAttack, Error));
			return;
		}
		m.Attack(unit, target);
		c.Send(Packet(ServerPacketID.ServerAttack, Ok, id, targetId));
		Die(m, target);
		Die(m, unit);
	}

	private void OnSkill(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		int id = p.PopInt(), mapIndex = p.PopInt();
		Match.Unit unit = FieldUnit(m, id);
		if (unit == null || !Match.InMap(mapIndex))
		{
			c.Send(Packet(ServerPacketID.ServerSkill, Error));
			return;
		}
		Match.Unit target = m.SkillTarget(unit, mapIndex);
		if (target != null) target.health -= unit.data.skillAttacks[0];
		c.Send(Packet(ServerPacketID.ServerSkill, Ok, id, mapIndex));
		if (target != null) Die(m, target);
		Cook(m, unit, mapIndex);
	}

	// The chef's dish (ServerChef: i chef, i target, i attack, i live): an ally at the tile gets the attack and the
	// turns that the chef's data gives.
	private void Cook(Match m, Match.Unit chef, int mapIndex)
	{
		Match.Unit target = m.At(mapIndex);
		if (chef.type != Identifier.Type.Chef || target == null || target.side != chef.side || chef.data.values.Count < 2) return;
		target.attack += chef.data.values[0];
		m.connection.Send(Packet(ServerPacketID.ServerChef, chef.id, target.id, chef.data.values[0], chef.data.values[1]));
	}

	private void OnSkillCancel(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		int id = p.PopInt();
		if (FieldUnit(m, id) == null)
		{
			c.Send(Packet(ServerPacketID.ServerSkillCancel, Error));
			return;
		}
		c.Send(Packet(ServerPacketID.ServerSkillCancel, Ok, id));
	}

	// The client's own account of a unit after damage, skills and buffs: the server takes it.
	private void OnSyncUnit(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		int id = p.PopInt(), attack = p.PopInt(), health = p.PopInt();
		p.PopInt();
		int mapIndex = p.PopInt();
		Match.Unit unit = m == null || m.over ? null : m.Find(id);
		if (unit == null || unit.place != Match.Place.Field) return;
		unit.attack = attack;
		unit.health = health;
		if (Match.InMap(mapIndex) && health > 0) unit.mapIndex = mapIndex;
		Die(m, unit);
	}

	// ServerDie (i id, i mapIndex, i itemType) for a unit at zero health, which leaves a random item as often as its
	// data's createItemRate says; a leader's death ends the match.
	private void Die(Match m, Match.Unit unit)
	{
		if (unit.place != Match.Place.Field || unit.health > 0) return;
		unit.place = Match.Place.Grave;
		Identifier.Type drop = Identifier.Type.None;
		if (!unit.IsLeader && m.random.Next(100) < (ItemDropPercent ?? unit.data.createItemRate) && !m.items.Exists(i => i.mapIndex == unit.mapIndex))
		{
			drop = Identifier.Type.ItemRandom;
			m.items.Add(new Match.Item { type = drop, mapIndex = unit.mapIndex, live = ItemLive(drop) });
		}
		m.connection.Send(Packet(ServerPacketID.ServerDie, unit.id, unit.mapIndex, drop));
		if (unit.IsLeader && !m.over) Finish(m, unit.side);
	}

	private void OnSurrender(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		if (m == null || m.over)
		{
			c.Send(Packet(ServerPacketID.ServerSurrender, Error));
			return;
		}
		c.Send(Packet(ServerPacketID.ServerSurrender, Ok, m.me.account));
		m.me.leader.health = 0;
		Die(m, m.me.leader);
	}

	// ServerResult: 13 ints (defeatAccount, rank point, type, streak, win, defeat, ranking, exp, level,
	// challengeLevel, trainingLevel, gold, gem). AI matches leave the rank as it is.
	private void Finish(Match m, Match.Side loser)
	{
		m.over = true;
		m.loser = loser.account;
		Account a = m.account;
		bool won = loser != m.me;
		if (won) a.aiWins++;
		else a.aiDefeats++;
		a.exp += won ? WinExp : DefeatExp;
		a.gold += won ? WinGold : DefeatGold;
		m.connection.Send(Packet(ServerPacketID.ServerResult, loser.account, a.rank[0], a.rank[1], a.rank[2], a.rank[4],
			a.rank[3] - a.rank[4], a.rank[6], a.exp, a.level, a.challengeLevel, a.trainingLevel, a.gold, a.gem));
	}

	// An item's turns: Assets/x/i/x<type>.jb (XmlItem.live).
	private static int ItemLive(Identifier.Type type)
	{
		string path = System.IO.Path.Combine(UnityEngine.Application.dataPath, "x", "i", "x" + type.ToString().ToLowerInvariant() + ".jb");
		using (System.IO.FileStream stream = System.IO.File.OpenRead(path))
			return ((XmlItem)new System.Xml.Serialization.XmlSerializer(typeof(XmlItem)).Deserialize(stream)).live;
	}

	// Leaving a match that still runs loses it.
	private void OnLeave(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		if (m == null)
		{
			c.Send(Packet(ServerPacketID.ServerLeave, Error));
			return;
		}
		if (!m.over && m.ready) Finish(m, m.me);
		c.Account.match = null;
		c.Send(Packet(ServerPacketID.ServerLeave, Ok));
	}
}
