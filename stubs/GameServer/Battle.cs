// Stand-in for the game server: a match. Against the AI opponent (the client's own AI code plays it: its requests come
// over the same connection with the AI's unit ids), a scripted one (training, challenge, trying a unit: Scripted.cs),
// or between two players (Friendly.cs). The server deals, relays each action to the players as the client's receive
// actions read it, keeps the match (Match.cs), and ends it as the client's own packets tell: a surrender, a leave, a
// leader at zero health. A match whose player's connection went is kept for the player to resume (Resume.cs).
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
	// How long the server keeps a match whose player has gone, for the player to come back to it.
	public int ResumeSeconds = 180;

	// StageManager.GameType
	private const int GameTypeNormal = 1, GameTypeTraining = 2, GameTypeAI = 3, GameTypeTry = 4, GameTypeChallenge = 5,
		GameTypeFriendly = 6;
	private const int AIStart = 0, AIDraw = 1;		// ReceiveActionAI's sub types
	private const int Ok = 0, Error = 1;
	private const int StartCardWait = 2;			// ReceiveActionStartCardComplete: the other player still chooses
	private const int LeaveOpponent = 2;			// ReceiveActionLeave: the other player left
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
		// What a player shows the other player: relayed to a human opponent (the AI needs none of it).
		handlers[ClientPacketID.ClientSelect] = (c, p) => Relay(c, Packet(ServerPacketID.ServerSelect));
		handlers[ClientPacketID.ClientSelectCancel] = (c, p) => Relay(c, Packet(ServerPacketID.ServerSelectCancel));
		handlers[ClientPacketID.ClientTellUnitRange] = (c, p) => Relay(c, Packet(ServerPacketID.ServerTellUnitRange, p.PopInt(), p.PopInt()));
		handlers[ClientPacketID.ClientEmotion] = (c, p) => Relay(c, Packet(ServerPacketID.ServerEmotion, p.PopInt()));
		handlers[ClientPacketID.ClientEmotionIgnore] = (c, p) => Relay(c, Packet(ServerPacketID.ServerEmotionIgnore));
		handlers[ClientPacketID.ClientPingLevel] = (c, p) => Relay(c, Packet(ServerPacketID.ServerPingLevel, p.PopFloat()));
		AddScriptedHandlers();
		AddResumeHandlers();
		AddRankedHandlers();
	}

	partial void AddScriptedHandlers();
	partial void AddResumeHandlers();
	partial void AddRankedHandlers();

	// To the other player of the sender's match, if a player plays that side.
	private static void Relay(Connection c, SP2Packet packet)
	{
		Match m = MatchOf(c);
		Match.Side mine = m == null ? null : m.SideOf(c);
		Match.Side other = mine == null ? null : m.Other(mine);
		if (other != null && !other.ai && other.connection != null) other.connection.Send(packet);
	}

	// ClientJoin(i gameType, i tryType, i challengeLevel, i trainingLevel): a battle is played against the AI, or, by a
	// player past the lobby tutorial, ranked (Ranked.cs); a training, a challenge stage and a unit tried against their
	// scripted opponents.
	private void OnJoin(Connection c, SP2Packet p)
	{
		Account a = c.Account;
		if (a == null) return;
		int gameType = p.PopInt(), tryType = p.PopInt(), challengeLevel = p.PopInt(), trainingLevel = p.PopInt();
		Match m = null;
		if (gameType == GameTypeNormal && PlaysRanked(a) && (a.match == null || a.match.over))
		{
			JoinRanked(c, a);
			return;
		}
		if (a.match == null || a.match.over)
		{
			if (gameType == GameTypeTraining) m = NewTraining(a, trainingLevel);
			else if (gameType == GameTypeChallenge) m = NewChallenge(a, challengeLevel);
			else if (gameType == GameTypeTry) m = NewTry(a, tryType);
			else m = NewAIMatch(a);
		}
		if (m == null)
		{
			c.Send(Packet(ServerPacketID.ServerJoin, 3, 0));
			return;
		}
		m.me.connection = c;
		a.match = m;
		SendJoin(m);
	}

	private Match NewAIMatch(Account a)
	{
		Account.Deck deck = a.decks.FirstOrDefault(d => d.id == a.selectDeckId);
		Account.Card leader = a.leaders.FirstOrDefault(l => l.id == a.selectLeaderId);
		if (deck == null || deck.cards.Count != 24 || leader == null) return null;
		Match m = NewMatch(GameTypeAI, a);
		m.ai = new Match.Side { account = -a.id, name = "AI", ai = true };
		m.me.leader = m.Add(m.me, leader.id, (Identifier.Type)leader.type);
		foreach (Account.Card card in deck.cards) m.me.stack.Add(m.Add(m.me, card.id, (Identifier.Type)card.type));
		int id = FirstAIUnitId;
		m.ai.leader = m.Add(m.ai, id++, aiLeader);
		foreach (Identifier.Type type in starterCards.Concat(starterCards)) m.ai.stack.Add(m.Add(m.ai, id++, type));
		Shuffle(m.me.stack, m.random);
		Shuffle(m.ai.stack, m.random);
		m.first = (PlayerFirst ?? random.Next(2) == 0) ? m.me : m.ai;
		return m;
	}

	// A match of that type with the player's side; the map and shuffles from the seed.
	private Match NewMatch(int gameType, Account a)
	{
		System.Random shuffle = MatchSeed.HasValue ? new System.Random(MatchSeed.Value) : new System.Random(random.Next());
		Match m = new Match { gameType = gameType, mapType = shuffle.Next(5), random = shuffle };
		m.me = new Match.Side { account = a.id, name = a.name, owner = a, nation = a.nation, rankType = a.rank[1] };
		return m;
	}

	// ServerJoin to each player: the opponent and the card types the player brings, for the client to load; then the
	// client-side AI's part (on for a battle and a unit tried, off for the scripted ones).
	private void SendJoin(Match m)
	{
		int sentType = m.gameType == GameTypeNormal ? GameTypeAI : m.gameType;
		foreach (Match.Side side in m.Players.ToList())
		{
			Account a = side.owner;
			Match.Side other = m.Other(side);
			int challengeLevel = m.gameType == GameTypeChallenge ? m.level : a.challengeLevel;
			int trainingLevel = m.gameType == GameTypeTraining ? m.level : a.trainingLevel;
			side.connection.Send(Packet(ServerPacketID.ServerJoin, Ok, true, challengeLevel, trainingLevel, 0, sentType,
				1, other.account, other.name, other.rankType, other.nation, CardTypes(side)));
			if (m.gameType != GameTypeFriendly)
				side.connection.Send(Packet(ServerPacketID.ServerAI, AIStart, sentType, AILevel, 0));
		}
		if (turnTimer == null) turnTimer = new Timer(_ => OnTurnTimer(), null, 500, 500);
	}

	// The card types a side brings (its leader, its cards and units), for the client to load.
	private static object[] CardTypes(Match.Side side)
	{
		List<int> types = new List<int> { (int)side.leader.type };
		types.AddRange(side.units.Where(u => u.type < Identifier.Type.Max).Select(u => (int)u.type).Distinct().Where(t => !types.Contains(t)));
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
		Match.Side side = m == null ? null : m.SideOf(c);
		if (side == null)
		{
			c.Send(Packet(ServerPacketID.ServerLoadMapAndCardTypes, 2));
			return;
		}
		c.Send(Packet(ServerPacketID.ServerLoadMapAndCardTypes, Ok, m.mapType, CardTypes(m.Other(side))));
	}

	// All players ready (the AI and a scripted opponent always are): the leaders, then each side's start cards.
	private void OnReady(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		Match.Side side = m == null ? null : m.SideOf(c);
		if (side == null || side.ready || m.ready)
		{
			c.Send(Packet(ServerPacketID.ServerReady, 2));
			return;
		}
		side.ready = true;
		if (m.Players.Any(s => !s.ready)) return;
		m.ready = true;
		Match.Side second = m.Second;
		foreach (Match.Side s in m.Sides)
		{
			s.leader.place = Match.Place.Field;
			s.leader.mapIndex = s == m.first ? Match.FirstLeaderMapIndex : Match.MapWidth * Match.MapHeight - 1 - Match.FirstLeaderMapIndex;
			if (s.start.Count == 0 && !s.startDealt) Draw(s, s.start, s == m.first ? 3 : 4, Match.Place.Start);
		}
		foreach (Match.Side s in m.Players)
		{
			s.connection.Send(Packet(ServerPacketID.ServerReady, Ok, m.first.account, m.first.leader.id, m.first.leader.type,
				second.leader.id, second.leader.type));
			s.connection.Send(Packet(ServerPacketID.ServerStartCard, s.start.Count, s.start.Select(u => new object[] { u.id, u.type }), StartCardSeconds));
		}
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
		Match.Side side = m == null ? null : m.SideOf(c);
		int oldId = p.PopInt();
		Match.Unit old = side == null ? null : side.start.FirstOrDefault(u => u.id == oldId);
		if (old == null || side.changed.Contains(oldId) || side.stack.Count == 0 || side.startComplete)
		{
			c.Send(Packet(ServerPacketID.ServerStartCardChange, Error));
			return;
		}
		Match.Unit drawn = side.stack[0];
		side.stack.RemoveAt(0);
		drawn.place = Match.Place.Start;
		side.start[side.start.IndexOf(old)] = drawn;
		side.changed.Add(drawn.id);
		old.place = Match.Place.Stack;
		side.stack.Insert(m.random.Next(side.stack.Count + 1), old);
		c.Send(Packet(ServerPacketID.ServerStartCardChange, Ok, oldId, drawn.id, drawn.type));
	}

	// The start cards become the hand (the client makes them hand units); when every player is done, the match
	// starts (a player done first waits for the other).
	private void OnStartCardComplete(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		Match.Side side = m == null ? null : m.SideOf(c);
		if (side == null || !m.ready || side.startComplete)
		{
			c.Send(Packet(ServerPacketID.ServerStartCardComplete, Error));
			return;
		}
		side.startComplete = side.startDealt = true;
		foreach (Match.Unit unit in side.start) unit.place = Match.Place.Hand;
		side.hand.AddRange(side.start);
		if (m.Players.Any(s => !s.startComplete))
		{
			c.Send(Packet(ServerPacketID.ServerStartCardComplete, StartCardWait));
			return;
		}
		m.Send(Packet(ServerPacketID.ServerStartCardComplete, Ok));
	}

	private void OnTurnStart(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		if (m == null || m.SideOf(c) == null || m.Players.Any(s => !s.startComplete) || m.turn != 0) return;
		StartTurn(m, m.first);
	}

	// ServerTurn: i account, i turnTime, i n, n×(i id, i type); the AI's start cards come with its first turn (the
	// client makes drawn cards hand units), and a ServerAI Draw gives them to the AI and starts its turn. In a training
	// the opponent's cards are the script's to play: the Draw gives none, and starts the AI once the script turned it on.
	private void StartTurn(Match m, Match.Side side)
	{
		m.turn++;
		m.active = side;
		foreach (Match.Item item in m.items) item.live--;
		m.items.RemoveAll(item => item.live == 0);
		side.mana = Mana(m, side);
		List<Match.Unit> changing = BeginTurn(m, side);
		int respawns = Respawns(m, side);
		List<Match.Unit> drawn = new List<Match.Unit>();
		if (!side.startDealt)
		{
			side.startDealt = true;
			drawn.AddRange(side.start);
		}
		Draw(side, drawn, m.DrawCount(), Match.Place.Hand);
		foreach (Match.Unit unit in drawn) unit.place = Match.Place.Hand;
		side.hand.AddRange(drawn.Where(u => !side.hand.Contains(u)));
		m.turnEnd = m.timed ? DateTime.UtcNow.AddSeconds(TurnSeconds + 1) : DateTime.MaxValue;
		m.Send(Packet(ServerPacketID.ServerTurn, side.account, TurnSeconds, drawn.Count, drawn.Select(u => new object[] { u.id, u.type })));
		if (side.ai && m.gameType == GameTypeTraining)
			m.Send(Packet(ServerPacketID.ServerAI, AIDraw, 0));
		else if (side.ai && (m.gameType == GameTypeAI || m.gameType == GameTypeTry))
			m.Send(Packet(ServerPacketID.ServerAI, AIDraw, drawn.Count, drawn.Select(u => new object[] { side.account, u.id })));
		TurnBegun(m, side, changing, respawns);
	}

	// A side's mana for its turn, as TurnManager.SetMana gives it: a unit tried and a challenge stage have their
	// data's, a training its data's (none: as a battle), a battle half the turn.
	private static int Mana(Match m, Match.Side side)
	{
		int data = 0;
		if (m.gameType == GameTypeTry) data = side.ai ? m.tryData.aiMana : TryMana;
		else if (m.gameType == GameTypeChallenge) data = m.challenge.myMana;
		else if (m.gameType == GameTypeTraining) data = side == m.me ? m.training.myMana : m.training.opponentMana;
		return data != 0 ? data : (m.turn + 1) / 2;
	}

	// The player's TurnCompleteWnd and the AI (or the training's script) both send it on their own turn.
	private void OnTurnComplete(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		if (m == null || m.over || m.active == null || !m.Drives(c, m.active))
		{
			c.Send(Packet(ServerPacketID.ServerTurnComplete, Error));
			return;
		}
		m.Send(Packet(ServerPacketID.ServerTurnComplete, Ok));
		StartTurn(m, m.Other(m.active));
	}

	// The turn's time is up: the server passes the turn. A match whose player has gone waits for the player to come
	// back for a while, then ends; with no match left the clock stops.
	private void OnTurnTimer()
	{
		lock (state)
		{
			bool running = false;
			foreach (Match m in accounts.Values.Select(a => a.match).Where(x => x != null).Distinct().ToList())
			{
				bool gone = m.Players.Any(s => s.connection == null || !s.connection.Connected);
				if (!gone) m.left = DateTime.MinValue;
				else if (m.left == DateTime.MinValue) m.left = DateTime.UtcNow;
				else if (DateTime.UtcNow > m.left.AddSeconds(ResumeSeconds)) m.over = true;
				if (m.over) continue;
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
	private Match.Unit HandCard(Connection c, Match m, int id, int mapIndex)
	{
		Match.Unit unit = m == null || m.over ? null : m.Find(id);
		if (unit == null || unit.place != Match.Place.Hand || unit.side != m.active || !m.Drives(c, unit.side) || unit.side.mana < unit.data.mana) return null;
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
		Match.Unit unit = HandCard(c, m, id, mapIndex);
		if (unit == null || mapIndex == -1 || m.At(mapIndex) != null)
		{
			c.Send(Packet(ServerPacketID.ServerSummon, Error));
			return;
		}
		Pay(unit);
		unit.place = Match.Place.Field;
		unit.mapIndex = unit.departure = mapIndex;
		m.Send(Packet(ServerPacketID.ServerSummon, Ok, unit.side.account, unit.id, unit.type, mapIndex, unit.data.mana));
	}

	private void OnMagic(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		int id = p.PopInt(), mapIndex1 = p.PopInt(), mapIndex2 = p.PopInt();
		Match.Unit unit = HandCard(c, m, id, mapIndex1);
		if (unit == null || (mapIndex2 != -1 && !Match.InMap(mapIndex2)))
		{
			c.Send(Packet(ServerPacketID.ServerMagic, Error));
			return;
		}
		Pay(unit);
		unit.place = Match.Place.Grave;
		List<Match.Unit> hit = m.MagicTargets(unit, mapIndex1);
		foreach (Match.Unit target in hit) target.health -= unit.data.skillAttacks[0];
		m.Send(Packet(ServerPacketID.ServerMagic, Ok, unit.side.account, unit.id, unit.type, mapIndex1, mapIndex2, unit.data.mana));
		foreach (Match.Unit target in hit) Die(m, target);
		if (unit.type == Identifier.Type.RandomArrow) RandomArrows(m, unit);
		MagicResults(m, unit, mapIndex1);
	}

	// The random arrow's arrows (its first value) each hit an enemy still standing, chosen at random; the client fires
	// them in turn (ServerRandomArrow: i magic id, i n, n×i id), then the dead die.
	private void RandomArrows(Match m, Match.Unit arrow)
	{
		List<Match.Unit> hit = new List<Match.Unit>();
		for (int i = 0; i < arrow.data.values[0]; ++i)
		{
			List<Match.Unit> enemies = m.units.Values.Where(u => u.Alive && u.side != arrow.side).ToList();
			if (enemies.Count == 0) break;
			Match.Unit target = enemies[m.random.Next(enemies.Count)];
			target.health -= arrow.data.skillAttacks[0];
			hit.Add(target);
		}
		m.Send(Packet(ServerPacketID.ServerRandomArrow, arrow.id, hit.Count, hit.Select(u => u.id)));
		foreach (Match.Unit target in hit.Distinct()) Die(m, target);
	}

	// A unit of the side whose turn it is, on the field, that the sender may move.
	private static Match.Unit FieldUnit(Connection c, Match m, int id)
	{
		Match.Unit unit = m == null || m.over ? null : m.Find(id);
		return unit != null && unit.Alive && unit.side == m.active && m.Drives(c, unit.side) ? unit : null;
	}

	private void OnMove(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		int id = p.PopInt(), mapIndex = p.PopInt();
		Match.Unit unit = FieldUnit(c, m, id);
		if (unit == null || !Match.InMap(mapIndex) || m.At(mapIndex) != null)
		{
			c.Send(Packet(ServerPacketID.ServerMove, Error));
			return;
		}
		unit.mapIndex = mapIndex;
		Acquire(m, unit);
		m.Send(Packet(ServerPacketID.ServerMove, Ok, id, mapIndex));
	}

	// A unit that comes onto an item takes it (ServerItemAcquire: i mapIndex, i acquire type): the random item gives an
	// attack, health or move buff, which the client holds until the unit arrives (ServerItemRandom first); the others
	// work as their classes do (Cards.cs TakeItem).
	private static readonly Identifier.Type[] randomItemBuffs = { Identifier.Type.ItemAttack, Identifier.Type.ItemHealth, Identifier.Type.ItemMove };
	private const int AcquireTypeSuccess = 1;

	private void Acquire(Match m, Match.Unit unit)
	{
		Match.Item item = m.items.Find(i => i.mapIndex == unit.mapIndex);
		if (item == null) return;
		if (item.type != Identifier.Type.ItemRandom)
		{
			TakeItem(m, item, unit);
			return;
		}
		m.items.Remove(item);
		Identifier.Type gives = randomItemBuffs[m.random.Next(randomItemBuffs.Length)];
		m.Send(Packet(ServerPacketID.ServerItemRandom, unit.id, gives));
		m.Send(Packet(ServerPacketID.ServerItemAcquire, item.mapIndex, AcquireTypeSuccess));
		ItemBuff(unit, gives);
	}

	// The client plays the attack; the server says who dies of it (the client waits for ServerDie to let a unit die).
	private void OnAttack(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		int id = p.PopInt(), targetId = p.PopInt();
		Match.Unit unit = FieldUnit(c, m, id);
		Match.Unit target = m == null ? null : m.Find(targetId);
		if (unit == null || target == null || !target.Alive || target.side == unit.side)
		{
			c.Send(Packet(ServerPacketID.ServerAttack, Error));
			return;
		}
		m.Attack(unit, target);
		unit.attacked = true;
		m.Send(Packet(ServerPacketID.ServerAttack, Ok, id, targetId));
		Die(m, target);
		Die(m, unit);
	}

	private void OnSkill(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		int id = p.PopInt(), mapIndex = p.PopInt();
		Match.Unit unit = FieldUnit(c, m, id);
		if (unit == null || !Match.InMap(mapIndex))
		{
			c.Send(Packet(ServerPacketID.ServerSkill, Error));
			return;
		}
		Match.Unit target = m.SkillTarget(unit, mapIndex);
		if (target != null) target.health -= unit.data.skillAttacks[0];
		unit.skilled = true;
		unit.energy = 0;
		BeforeSkill(m, unit, mapIndex);
		m.Send(Packet(ServerPacketID.ServerSkill, Ok, id, mapIndex));
		if (target != null) Die(m, target);
		Cook(m, unit, mapIndex);
		SkillResults(m, unit, mapIndex);
	}

	// The chef's dish (ServerChef: i chef, i target, i attack, i live): an ally at the tile gets the attack and the
	// turns that the chef's data gives.
	private void Cook(Match m, Match.Unit chef, int mapIndex)
	{
		Match.Unit target = m.At(mapIndex);
		if (chef.type != Identifier.Type.Chef || target == null || target.side != chef.side || chef.data.values.Count < 2) return;
		target.attack += chef.data.values[0];
		target.buffs.Add(new Match.Buff { type = Identifier.Type.Chef, live = chef.data.values[1], value = chef.data.values[0] });
		m.Send(Packet(ServerPacketID.ServerChef, chef.id, target.id, chef.data.values[0], chef.data.values[1]));
	}

	private void OnSkillCancel(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		int id = p.PopInt();
		if (FieldUnit(c, m, id) == null)
		{
			c.Send(Packet(ServerPacketID.ServerSkillCancel, Error));
			return;
		}
		m.Send(Packet(ServerPacketID.ServerSkillCancel, Ok, id));
	}

	// The client's own account of a unit after damage, skills and buffs: the server takes it.
	private void OnSyncUnit(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		int id = p.PopInt(), attack = p.PopInt(), health = p.PopInt(), move = p.PopInt();
		int mapIndex = p.PopInt();
		Match.Unit unit = m == null || m.over ? null : m.Find(id);
		if (unit == null || unit.place != Match.Place.Field) return;
		unit.attack = attack;
		unit.health = health;
		unit.maxHealth = Math.Max(unit.maxHealth, health);
		unit.move = move;
		if (Match.InMap(mapIndex) && health > 0) unit.mapIndex = mapIndex;
		Die(m, unit);
	}

	// ServerDie (i id, i mapIndex, i itemType) for a unit at zero health, which leaves a random item as often as its
	// data's createItemRate says, on a tile with none; a leader's death ends the match. What a death sets off for the
	// cards on the field: Cards.cs.
	private void Die(Match m, Match.Unit unit)
	{
		if (unit.place != Match.Place.Field || unit.health > 0) return;
		unit.place = Match.Place.Grave;
		Dying(m, unit);
		Identifier.Type drop = Identifier.Type.None;
		if (unit.place == Match.Place.Grave && !unit.IsLeader && m.random.Next(100) < (ItemDropPercent ?? unit.data.createItemRate) &&
			!m.items.Exists(i => i.mapIndex == unit.mapIndex))
		{
			drop = Identifier.Type.ItemRandom;
			m.items.Add(new Match.Item { type = drop, mapIndex = unit.mapIndex, live = ItemLive(drop) });
		}
		m.Send(Packet(ServerPacketID.ServerDie, unit.id, unit.mapIndex, drop));
		Died(m, unit);
		if (unit.IsLeader && !m.over) Finish(m, unit.side);
	}

	// ClientSurrender(i type, b trainingSkip): the sender's side loses; a training's script that skips (type Skip,
	// trainingSkip) gives up for its scripted opponent: the player has cleared the training.
	private void OnSurrender(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		Match.Side side = m == null ? null : m.SideOf(c);
		int type = p.PopInt();
		bool trainingSkip = p.PopBool();
		if (side == null || m.over || !m.ready)
		{
			c.Send(Packet(ServerPacketID.ServerSurrender, Error));
			return;
		}
		if (m.gameType == GameTypeTraining && type == SurrenderSkip && trainingSkip) side = m.ai;
		m.Send(Packet(ServerPacketID.ServerSurrender, Ok, side.account));
		side.leader.health = 0;
		Die(m, side.leader);
	}

	// ServerResult to each player: 13 ints (defeatAccount, rank point, type, streak, played, win, topPoint, exp, level,
	// challengeLevel, trainingLevel, gold, gem). A ranked match moves the rank; battles against the AI and friendly
	// matches leave it as it is; a training and a challenge stage won give their data's reward and open the next. What
	// else the match gives (Result.cs) comes before; a player who took a ranked match's room goes on to it after.
	private void Finish(Match m, Match.Side loser)
	{
		m.over = true;
		m.loser = loser.account;
		foreach (Match.Side side in m.Players)
		{
			Account a = side.owner;
			bool won = loser != side;
			if (m.gameType == GameTypeAI || m.gameType == GameTypeNormal)
			{
				if (won) a.aiWins++;
				else a.aiDefeats++;
				a.exp += won ? WinExp : DefeatExp;
				a.gold += won ? WinGold : DefeatGold;
			}
			else if (won) Reward(m, a);
			if (m.ranked) MoveRank(a, won);
			if (side.connection == null) continue;
			if (m.gameType == GameTypeAI || m.gameType == GameTypeNormal)
			{
				// A battle played counts for the battle quests (the first one is the lobby tutorial's), a win for the
				// daily wins; the client hears of them before the result.
				AddQuestProgress(side.connection, a, QuestGiveManager.QuestType.QuestTypeJoin, 1);
				AddQuestProgress(side.connection, a, QuestGiveManager.QuestType.QuestTypeFirstJoin, 1);
				if (won) AddQuestProgress(side.connection, a, QuestGiveManager.QuestType.QuestTypeWinDaily, 1);
			}
			Played(m, side);
			side.connection.Send(Packet(ServerPacketID.ServerResult, loser.account, a.rank[0], a.rank[1], a.rank[2], a.rank[3],
				a.rank[4], a.rank[5], a.exp, a.level, a.challengeLevel, a.trainingLevel, a.gold, a.gem));
		}
		RematchAfter(m);
	}

	partial void Reward(Match m, Account a);

	// An item's turns: Assets/x/i/x<type>.jb (XmlItem.live).
	private static int ItemLive(Identifier.Type type)
	{
		string path = System.IO.Path.Combine(UnityEngine.Application.dataPath, "x", "i", "x" + type.ToString().ToLowerInvariant() + ".jb");
		using (System.IO.FileStream stream = System.IO.File.OpenRead(path))
			return ((XmlItem)new System.Xml.Serialization.XmlSerializer(typeof(XmlItem)).Deserialize(stream)).live;
	}

	// Leaving a match that still runs loses it (a unit tried and a challenge stage just end); the other player hears
	// of it.
	private void OnLeave(Connection c, SP2Packet p)
	{
		if (LeaveRoom(c)) return;
		Match m = MatchOf(c);
		Match.Side side = m == null ? null : m.SideOf(c);
		if (side == null)
		{
			c.Send(Packet(ServerPacketID.ServerLeave, Error));
			return;
		}
		if (!m.over && m.ready && m.gameType != GameTypeTry && m.gameType != GameTypeChallenge) Finish(m, side);
		m.over = true;
		c.Account.match = null;
		side.connection = null;
		c.Send(Packet(ServerPacketID.ServerLeave, Ok));
		Match.Side other = m.Other(side);
		if (!other.ai && other.connection != null && other.owner.match == m)
			other.connection.Send(Packet(ServerPacketID.ServerLeave, LeaveOpponent, side.account));
	}
}
