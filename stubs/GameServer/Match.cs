// Stand-in for the game server: one match, in memory: against the AI opponent or a scripted one (training, challenge,
// trying a unit), which the client's own code plays over the player's connection, or between two players, each on
// their own connection. The match keeps what the server must know to answer: each unit (its card data, owner, place,
// attack and health), each side's stack, hand and mana, whose turn it is and until when. Map indices are the wire's
// (the first player's orientation), as the client sends and reads them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

public class Match
{
	public enum Place { Stack, Start, Hand, Field, Grave, Suspend }

	public class Unit
	{
		public int id;
		public Identifier.Type type;
		public Side side;
		public Place place = Place.Stack;
		public int mapIndex = -1;
		public int attack;
		public int health;
		public int move;
		public int maxHealth;
		public XmlEntity data;
		// What the client keeps of a unit that a resumed match gives back: its skill's energy, where its turn began,
		// what it did this turn, its buffs. A token (made by a card) is no card of the deck; a unit in another's place
		// (Suspend) waits behind the unit that stands for it (a werewolf's other form, Jason's tomb).
		public int energy;
		public int departure = -1;
		public bool attacked;
		public bool skilled;
		public readonly List<Buff> buffs = new List<Buff>();
		public bool token;
		public Unit owner;				// the unit whose card made the token
		public Unit standIn;
		public int turns;				// turns on the field that count for a change (a werewolf, Jason's tomb)
		public bool IsLeader { get { return type >= Identifier.Type.LeaderManBeginner && type < Identifier.Type.LeaderMax; } }
		public bool Alive { get { return place == Place.Field && health > 0; } }
	}

	public class Side
	{
		public int account;
		public string name;
		public bool ai;					// played by the other side's client (the AI, a scripted opponent)
		public Connection connection;	// the player's (null for a side the other client plays)
		public Account owner;			// the player's account (null for the AI)
		public int nation;
		public int rankType;
		public bool ready;
		public bool startComplete;
		public Unit leader;
		public readonly List<Unit> units = new List<Unit>();		// all of the side's units
		public readonly List<Unit> stack = new List<Unit>();
		public readonly List<Unit> hand = new List<Unit>();
		public readonly List<Unit> start = new List<Unit>();
		public readonly HashSet<int> changed = new HashSet<int>();
		public bool startDealt;
		public int mana;
	}

	// An item on a tile: a unit that moves onto it takes it; it goes after its turns (ItemManager.ActionTurn). One that
	// a unit's skill placed belongs to its side (null: to none) and to that unit (owner).
	public class Item
	{
		public Identifier.Type type;
		public int mapIndex;
		public int live;
		public Side side;
		public int owner = -1;
	}

	// A buff on a unit, as ResumeBuffs gives it back: the type of what gave it, its turns, its value.
	public class Buff
	{
		public Identifier.Type type;
		public int live;
		public int value;
	}

	public const int MapWidth = 6;
	public const int MapHeight = 6;
	public const int FirstLeaderMapIndex = 3 * MapWidth;		// MapManager.GetLeaderMapIndex(My) seen by the first player
	public const int DrawStartTurn = 3;							// TurnManager's draw rules
	public const int DoubleDrawTurnStart = 19;
	public const int DoubleDrawTurnEnd = 22;
	public const int FirstTokenId = 3000000;					// the units that cards make, after the AI's cards

	public int gameType;
	public int level;				// the training or challenge level
	public Side me;					// the side of the player who joined (the first to accept a friendly match)
	public Side ai;					// the other side: the AI, a scripted opponent or the other player
	public Side first;
	public Side active;
	public int mapType;
	public int turn;
	public DateTime turnEnd;
	public bool ready;
	public bool timed = true;		// the server passes a turn whose time is up
	public bool over;
	public DateTime left;			// when a player's connection went (DateTime.MinValue: connected)
	public int loser;
	public bool ranked;				// a ranked match: the client sees a normal match, and its result moves the rank
	public readonly DateTime started = DateTime.UtcNow;
	public readonly Dictionary<int, Unit> units = new Dictionary<int, Unit>();
	public readonly List<Item> items = new List<Item>();
	public int nextTokenId = FirstTokenId;
	public System.Random random;
	// The data of a training, a challenge stage, a unit tried.
	public XmlTraining training;
	public XmlChallenge challenge;
	public XmlTry tryData;

	public Side Other(Side side) { return side == me ? ai : me; }
	public Side Second { get { return Other(first); } }
	public IEnumerable<Side> Sides { get { yield return me; yield return ai; } }
	public IEnumerable<Side> Players { get { return Sides.Where(s => !s.ai); } }

	// The side that a connection plays (its account's), and whether it may act for a side: its own, or the one its
	// client plays for the server (the AI, a scripted opponent).
	public Side SideOf(Connection c)
	{
		return Sides.FirstOrDefault(s => !s.ai && c.Account != null && s.account == c.Account.id);
	}

	public bool Drives(Connection c, Side side)
	{
		Side mine = SideOf(c);
		return mine != null && (mine == side || side.ai);
	}

	// A packet to every player in the match (each client reads the wire's map indices in its own orientation).
	public void Send(SP2Packet packet)
	{
		foreach (Side side in Players)
		{
			if (side.connection != null) side.connection.Send(packet);
		}
	}

	public Unit Add(Side side, int id, Identifier.Type type)
	{
		XmlEntity data = Data(type);
		Unit unit = new Unit { id = id, type = type, side = side, data = data, attack = data.attack, health = data.health, move = data.move,
			maxHealth = data.health, energy = data.skillEnergy };
		units[id] = unit;
		side.units.Add(unit);
		return unit;
	}

	public Unit Find(int id)
	{
		Unit unit;
		return units.TryGetValue(id, out unit) ? unit : null;
	}

	public Unit At(int mapIndex)
	{
		return units.Values.FirstOrDefault(u => u.Alive && u.mapIndex == mapIndex);
	}

	public static bool InMap(int mapIndex)
	{
		return mapIndex >= 0 && mapIndex < MapWidth * MapHeight;
	}

	// The cards that a side draws at the start of its turn (TurnManager: from turn 3, two on the double-draw turns).
	public int DrawCount()
	{
		if (turn < DrawStartTurn) return 0;
		return turn >= DoubleDrawTurnStart && turn <= DoubleDrawTurnEnd ? 2 : 1;
	}

	// A normal attack as the client's AttackAction, WeaponManager and DamageAction compute it: each hit deals the
	// attacker's attack, halved when the target is not straight at the attack range (but a fire back's last hit);
	// the target, if it can attack, fires back once, even as it dies.
	public void Attack(Unit attacker, Unit target)
	{
		target.health -= Damage(attacker, target, 0);
		if (target.attack >= 1 && target.data.attackRange > 0) attacker.health -= Damage(target, attacker, 1);
	}

	// The enemy that a single-target damage skill hits: its data has a skill attack and an explosion of the target
	// tile only (Archer, Warrior, Angry Man, Poler). Other skills report their results by ClientSyncUnit.
	public Unit SkillTarget(Unit unit, int mapIndex)
	{
		XmlEntity data = unit.data;
		if (data.skillAttacks.Count == 0 || data.skillExplosionAttacks.Count > 0) return null;
		bool single = data.skillExplosionCoordinates.Count == 0
			? data.skillExplosionCoords.Count == 1 && data.skillExplosionCoords[0].x == 0 && data.skillExplosionCoords[0].y == 0
			: data.skillExplosionCoordinates.Count == 1 && data.skillExplosionCoordinates[0].X == 0 && data.skillExplosionCoordinates[0].Y == 0;
		if (!single || data.skillExplosionRange != 0) return null;
		Unit target = At(mapIndex);
		return target != null && target.side != unit.side ? target : null;
	}

	// The units a magic card hits: the bomber bombs every enemy unit on the field but the leader (MagicBomber); a
	// damage card whose explosion is its target tile only (the arrow) hits the enemy there. Other cards report their
	// results by ClientSyncUnit.
	public List<Unit> MagicTargets(Unit card, int mapIndex)
	{
		List<Unit> targets = new List<Unit>();
		XmlEntity data = card.data;
		if (data.skillAttacks.Count == 0) return targets;
		if (card.type == Identifier.Type.Bomber)
			targets.AddRange(units.Values.Where(u => u.Alive && u.side != card.side && !u.IsLeader));
		else if (data.magicExplosionRange == 0 && data.magicExplosionCoords.Count == 1 && data.magicExplosionCoords[0].x == 0 &&
			data.magicExplosionCoords[0].y == 0 && At(mapIndex) != null && At(mapIndex).side != card.side)
			targets.Add(At(mapIndex));
		return targets;
	}

	private static int Damage(Unit attacker, Unit target, int fireBackCount)
	{
		int hits = Math.Max(1, attacker.data.attackNormalizedTimes.Count);
		int dx = Math.Abs(target.mapIndex % MapWidth - attacker.mapIndex % MapWidth);
		int dy = Math.Abs(target.mapIndex / MapWidth - attacker.mapIndex / MapWidth);
		bool straight = (dx == attacker.data.attackRange && dy == 0) || (dy == attacker.data.attackRange && dx == 0);
		int total = 0;
		for (int hit = 1; hit <= hits; ++hit)
		{
			int count = hit == hits ? fireBackCount : int.MaxValue;
			int damage = attacker.attack;
			if ((count == 0 || count == int.MaxValue) && !straight) damage /= 2;
			total += damage;
		}
		return total;
	}

	// The unit data the client uses: Assets/x/e/x<type>.jb.
	private static readonly Dictionary<Identifier.Type, XmlEntity> datas = new Dictionary<Identifier.Type, XmlEntity>();
	private static readonly XmlSerializer serializer = new XmlSerializer(typeof(XmlEntity));

	public static XmlEntity Data(Identifier.Type type)
	{
		lock (datas)
		{
			XmlEntity data;
			if (datas.TryGetValue(type, out data)) return data;
			string path = Path.Combine(UnityEngine.Application.dataPath, "x", "e", "x" + type.ToString().ToLowerInvariant() + ".jb");
			using (FileStream stream = File.OpenRead(path)) data = (XmlEntity)serializer.Deserialize(stream);
			datas[type] = data;
			return data;
		}
	}
}
