// Stand-in for the game server: what the cards in a match set off that the client leaves to the server, worked out
// from the match and the cards' data (Assets/x/e units, x/i items, x/b buffs) as each card's class waits for it: a
// skill's health, attack and tiles (ServerSyncUnit, ServerSyncUnitAll), the random parts of a shot (ServerArtillery,
// ServerPirateCannon, ServerBiker), the units a card hits or moves (ServerPainSharing, ServerRelocation), the units
// that cards make (ServerToken), a card back from the grave (ServerJackolantern, ServerRespawn), a change of form
// (ServerUnitChange), a unit risen again (ServerUnitRevival) and the items that skills place. Battle.cs calls these
// at the points of a turn, a skill, a magic card and a death where the client expects them.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Server
{
	// ItemAcquireManager.AcquireType: the item stays when taken (a sapling that binds, a hiding place).
	private const int AcquireTypeSuccessNotRemove = 2;

	// The skills that put their data's token on the empty tile they aim at (Skill<Name>.CreateToken).
	private static readonly Identifier.Type[] tileTokenSkills =
	{
		Identifier.Type.Barracks, Identifier.Type.HumptyDumpty, Identifier.Type.LittlePig, Identifier.Type.OffenseShaman,
		Identifier.Type.DefenseShaman, Identifier.Type.Pirate, Identifier.Type.TurretCaptain
	};

	// The skills that place their item on the tile they aim at (SkillEnt, SkillHider, SkillLandmineRobot).
	private static readonly Dictionary<Identifier.Type, Identifier.Type> itemSkills = new Dictionary<Identifier.Type, Identifier.Type>
	{
		{ Identifier.Type.Ent, Identifier.Type.ItemEnt },
		{ Identifier.Type.Hider, Identifier.Type.ItemHider },
		{ Identifier.Type.LandmineRobot, Identifier.Type.ItemLandmineRobot },
	};

	// A turn begins, as TurnManager.Turn runs it for the units on the field: their buffs lose a turn, their skills gain
	// energy, their turn starts where they stand and they have done nothing yet. A werewolf that has stood its data's
	// turns hears ServerUnitChange before the turn that changes it (Skill<Werewolf>.OnActionPassive); it is returned to
	// change once the turn has come. Jason's tomb counts its turns the same way.
	private List<Match.Unit> BeginTurn(Match m, Match.Side side)
	{
		List<Match.Unit> changing = new List<Match.Unit>();
		foreach (Match.Unit unit in m.units.Values.Where(u => u.Alive).ToList())
		{
			foreach (Match.Buff buff in unit.buffs) buff.live--;
			unit.buffs.RemoveAll(b => b.live == 0);
			unit.energy = Math.Min(unit.energy + 1, unit.data.skillEnergy);
			unit.departure = unit.mapIndex;
			unit.attacked = unit.skilled = false;
			if (unit.type != Identifier.Type.WerewolfMan && unit.type != Identifier.Type.WerewolfBeast && unit.type != Identifier.Type.JasonTomb) continue;
			unit.turns++;
			if (unit.type == Identifier.Type.JasonTomb || unit.turns < unit.data.values[0]) continue;
			unit.turns -= unit.data.values[0];
			m.Send(Packet(ServerPacketID.ServerUnitChange, unit.id));
			changing.Add(unit);
		}
		return changing;
	}

	// After ServerTurn: the werewolves change form, Jason rises from a tomb that has stood its data's turns, and the
	// draws that the stack can't give are respawns.
	private void TurnBegun(Match m, Match.Side side, List<Match.Unit> changing, int respawns)
	{
		foreach (Match.Unit unit in changing) ChangeForm(m, unit);
		foreach (Match.Unit tomb in m.units.Values.Where(u => u.Alive && u.type == Identifier.Type.JasonTomb && u.turns == u.data.values[0]).ToList())
			Revive(m, tomb);
		if (respawns > 0) Respawn(m, side, respawns);
	}

	// The werewolf's other form takes its tile (made the first time: ServerToken to the one that changes, whose
	// CreateToken waits for it), and it waits behind that form.
	private void ChangeForm(Match m, Match.Unit unit)
	{
		if (!unit.Alive) return;
		Match.Unit other = m.units.Values.FirstOrDefault(u => u.place == Match.Place.Suspend && u.standIn == unit);
		if (other == null) other = NewToken(m, unit, unit.type == Identifier.Type.WerewolfMan ? Identifier.Type.WerewolfBeast : Identifier.Type.WerewolfMan, unit.mapIndex);
		m.Send(Packet(ServerPacketID.ServerToken, unit.id, unit.side.account, other.id, other.type, unit.mapIndex, true));
		StandIn(other, unit);
	}

	// One unit takes another's tile; the other waits behind it.
	private static void StandIn(Match.Unit unit, Match.Unit waiting)
	{
		unit.place = Match.Place.Field;
		unit.mapIndex = unit.departure = waiting.mapIndex;
		unit.standIn = null;
		unit.turns = 0;
		waiting.place = Match.Place.Suspend;
		waiting.standIn = unit;
	}

	// Jason rises on his tomb's tile with his data's attack and health (SkillJasonTomb; Ability.InitCurrent) and the
	// tomb goes; ServerUnitRevival makes sure the client has him on the field (UnitSafeCreateManager).
	private void Revive(Match m, Match.Unit tomb)
	{
		Match.Unit jason = m.units.Values.FirstOrDefault(u => u.place == Match.Place.Suspend && u.standIn == tomb);
		tomb.place = Match.Place.Grave;
		if (jason == null) return;
		jason.place = Match.Place.Field;
		jason.mapIndex = jason.departure = tomb.mapIndex;
		jason.standIn = null;
		jason.attack = jason.data.attack;
		jason.health = jason.maxHealth = jason.data.health;
		jason.move = jason.data.move;
		m.Send(Packet(ServerPacketID.ServerUnitRevival, jason.id, jason.side.account, jason.type, jason.mapIndex, jason.health, jason.attack));
	}

	// The draws a side's stack can't give in a match from a deck: each brings back a card of its grave into the hand
	// (a new card: ServerRespawn i account, i n, n×(i id, i type)), and the client hurts its leader for it. The other
	// side gets id 0 for each (RespawnManager.RespawnUnit: no card in its hand) and a notice.
	private static int Respawns(Match m, Match.Side side)
	{
		if (m.gameType != GameTypeAI && m.gameType != GameTypeNormal && m.gameType != GameTypeFriendly && m.gameType != GameTypeTry) return 0;
		return Math.Max(0, m.DrawCount() - side.stack.Count);
	}

	private void Respawn(Match m, Match.Side side, int count)
	{
		List<Match.Unit> grave = side.units.Where(u => u.place == Match.Place.Grave && !u.token && !u.IsLeader).ToList();
		List<Match.Unit> back = new List<Match.Unit>();
		for (int i = 0; i < count && grave.Count > 0; ++i)
		{
			Match.Unit dead = grave[m.random.Next(grave.Count)];
			grave.Remove(dead);
			m.units.Remove(dead.id);
			side.units.Remove(dead);
			Match.Unit card = m.Add(side, m.nextTokenId++, dead.type);
			card.place = Match.Place.Hand;
			side.hand.Add(card);
			back.Add(card);
		}
		foreach (Match.Side to in m.Players.Where(s => s.connection != null))
			to.connection.Send(Packet(ServerPacketID.ServerRespawn, side.account, back.Count, back.Select(u => new object[] { to == side ? u.id : 0, u.type })));
	}

	// A unit that a card makes, on the field for the card's side.
	private static Match.Unit NewToken(Match m, Match.Unit owner, Identifier.Type type, int mapIndex)
	{
		Match.Unit token = m.Add(owner.side, m.nextTokenId++, type);
		token.token = true;
		token.owner = owner;
		token.place = Match.Place.Field;
		token.mapIndex = token.departure = mapIndex;
		return token;
	}

	// What a skill tells before the client plays it: the biker's run knocks the enemy it hits a tile on, if that tile
	// is free (ServerBiker i biker, i mapIndex; -1: it stays, as for a leader).
	private void BeforeSkill(Match m, Match.Unit unit, int mapIndex)
	{
		if (unit.type != Identifier.Type.Biker) return;
		Match.Unit target = m.At(mapIndex);
		int to = -1;
		if (target != null && target.side != unit.side && !target.IsLeader)
		{
			int x = mapIndex % Match.MapWidth + Math.Sign(mapIndex % Match.MapWidth - unit.mapIndex % Match.MapWidth);
			int y = mapIndex / Match.MapWidth + Math.Sign(mapIndex / Match.MapWidth - unit.mapIndex / Match.MapWidth);
			if (x >= 0 && x < Match.MapWidth && y >= 0 && y < Match.MapHeight && m.At(y * Match.MapWidth + x) == null) to = y * Match.MapWidth + x;
		}
		m.Send(Packet(ServerPacketID.ServerBiker, unit.id, to));
		if (to != -1) target.mapIndex = to;
	}

	// What a skill sets off once the client plays it (after ServerSkill).
	private void SkillResults(Match m, Match.Unit unit, int mapIndex)
	{
		Match.Unit target = m.At(mapIndex);
		XmlEntity data = unit.data;
		switch (unit.type)
		{
			case Identifier.Type.Healer:
				// the healer's first value, up to the ally's full health
				if (target == null || target.side != unit.side) return;
				target.health = Math.Min(target.health + data.values[0], target.maxHealth);
				SyncUnit(m, target);
				return;
			case Identifier.Type.Magnet:
				// the enemy comes to the tile next to the magnet on its side (RangeSkillMagnet)
				if (target == null || target.side == unit.side || target.IsLeader) return;
				int x = unit.mapIndex % Match.MapWidth, y = unit.mapIndex / Match.MapWidth;
				int tx = mapIndex % Match.MapWidth, ty = mapIndex / Match.MapWidth;
				if (x == tx) y += Math.Sign(ty - y);
				else if (y == ty) x += Math.Sign(tx - x);
				else return;
				if (m.At(y * Match.MapWidth + x) != null) return;
				target.mapIndex = y * Match.MapWidth + x;
				SyncUnit(m, target);
				return;
			case Identifier.Type.EnergySword:
			case Identifier.Type.Mole:
				// the enemies in the explosion round the tile take the skill's attack; the mole comes up there
				List<Match.Unit> synced = new List<Match.Unit>();
				if (unit.type == Identifier.Type.Mole && target == null)
				{
					unit.mapIndex = mapIndex;
					synced.Add(unit);
				}
				List<Match.Unit> hit = Around(mapIndex, data.skillExplosionCoords).Select(m.At).Where(u => u != null && u.side != unit.side).ToList();
				foreach (Match.Unit enemy in hit) enemy.health -= data.skillAttacks[0];
				synced.AddRange(hit);
				m.Send(Packet(ServerPacketID.ServerSyncUnitAll, synced.Count, synced.Select(SyncValues)));
				foreach (Match.Unit enemy in hit) Die(m, enemy);
				return;
			case Identifier.Type.Artillery:
				m.Send(Packet(ServerPacketID.ServerArtillery, unit.id, RandomDamage(m, unit)));
				return;
			case Identifier.Type.PirateCannon:
				// a shot at an enemy on the field, chosen at random
				List<Match.Unit> enemies = m.units.Values.Where(u => u.Alive && u.side != unit.side).ToList();
				if (enemies.Count == 0) return;
				m.Send(Packet(ServerPacketID.ServerPirateCannon, unit.id, enemies[m.random.Next(enemies.Count)].id, RandomDamage(m, unit)));
				return;
			case Identifier.Type.Jackolantern:
				TakeCard(m, unit);
				return;
		}
		if (itemSkills.ContainsKey(unit.type) && !m.items.Exists(i => i.mapIndex == mapIndex))
		{
			Identifier.Type type = itemSkills[unit.type];
			m.items.Add(new Match.Item { type = type, mapIndex = mapIndex, live = ItemLive(type), side = unit.side, owner = unit.id });
		}
		else if (tileTokenSkills.Contains(unit.type) && target == null)
		{
			Match.Unit token = NewToken(m, unit, (Identifier.Type)data.tokenIdentifierType, mapIndex);
			m.Send(Packet(ServerPacketID.ServerToken, unit.id, unit.side.account, token.id, token.type, mapIndex, true));
		}
	}

	// The damage of a shot that the client leaves to the server: from 1 to the card's skill attack.
	private static int RandomDamage(Match m, Match.Unit unit)
	{
		return 1 + m.random.Next(Math.Max(1, unit.data.skillAttacks[0]));
	}

	// The jack-o'-lantern brings a card of its side's grave, chosen at random, back into the hand (ServerJackolantern:
	// i jack-o'-lantern, i account, i card id, i type), as the card it was.
	private void TakeCard(Match m, Match.Unit jack)
	{
		Match.Side side = jack.side;
		List<Match.Unit> grave = side.units.Where(u => u.place == Match.Place.Grave && !u.token && !u.IsLeader).ToList();
		if (grave.Count == 0) return;
		Match.Unit card = grave[m.random.Next(grave.Count)];
		card.place = Match.Place.Hand;
		card.attack = card.data.attack;
		card.health = card.maxHealth = card.data.health;
		card.move = card.data.move;
		card.energy = card.data.skillEnergy;
		card.buffs.Clear();
		side.hand.Add(card);
		m.Send(Packet(ServerPacketID.ServerJackolantern, jack.id, side.account, card.id, card.type));
	}

	// What a magic card sets off (after ServerMagic).
	private void MagicResults(Match m, Match.Unit card, int mapIndex)
	{
		Match.Side side = card.side;
		if (card.type == Identifier.Type.Rats)
		{
			// the rats (its first value) come out on the tile and the free tiles next to it
			List<int> tiles = new List<int> { mapIndex };
			tiles.AddRange(Around(mapIndex, new[] { new XmlEntity.Coord { x = 1 }, new XmlEntity.Coord { x = -1 }, new XmlEntity.Coord { y = 1 },
				new XmlEntity.Coord { y = -1 } }));
			tiles = tiles.Where(t => m.At(t) == null).Take(card.data.values[0]).ToList();
			for (int i = 0; i < tiles.Count; ++i)
			{
				Match.Unit rat = NewToken(m, card, (Identifier.Type)card.data.tokenIdentifierType, tiles[i]);
				m.Send(Packet(ServerPacketID.ServerToken, card.id, side.account, rat.id, rat.type, tiles[i], i == tiles.Count - 1));
			}
		}
		else if (card.type == Identifier.Type.PainSharing)
		{
			// every enemy on the field takes the card's explosion (ServerPainSharing: i account, i n, n×i id)
			List<Match.Unit> enemies = m.units.Values.Where(u => u.Alive && u.side != side).ToList();
			m.Send(Packet(ServerPacketID.ServerPainSharing, side.account, enemies.Count, enemies.Select(u => u.id)));
		}
		else if (card.type == Identifier.Type.Relocation)
		{
			// each enemy unit but the leader goes to a free tile chosen at random (ServerRelocation: i card, i n, then
			// n/2 × (i id, i mapIndex))
			List<Match.Unit> moved = m.units.Values.Where(u => u.Alive && u.side != side && !u.IsLeader).ToList();
			List<int> free = Enumerable.Range(0, Match.MapWidth * Match.MapHeight).Where(t => m.At(t) == null).ToList();
			List<object> values = new List<object>();
			foreach (Match.Unit unit in moved)
			{
				if (free.Count == 0) break;
				int tile = free[m.random.Next(free.Count)];
				free.Remove(tile);
				free.Add(unit.mapIndex);
				unit.mapIndex = tile;
				values.Add(unit.id);
				values.Add(tile);
			}
			m.Send(Packet(ServerPacketID.ServerRelocation, card.id, values.Count, values));
		}
	}

	// A unit that comes onto an item that is no random box: the stage's attack, health and move items give their buff
	// to any unit; a landmine goes off and a sapling binds (and stays) for an enemy of its side; a hiding place hides
	// (and stays) for an ally.
	private void TakeItem(Match m, Match.Item item, Match.Unit unit)
	{
		bool enemy = item.side != null && item.side != unit.side;
		switch (item.type)
		{
			case Identifier.Type.ItemAttack:
			case Identifier.Type.ItemHealth:
			case Identifier.Type.ItemMove:
				m.items.Remove(item);
				m.Send(Packet(ServerPacketID.ServerItemAcquire, item.mapIndex, AcquireTypeSuccess));
				ItemBuff(unit, item.type);
				return;
			case Identifier.Type.ItemLandmineRobot:
				if (!enemy) return;
				m.items.Remove(item);
				m.Send(Packet(ServerPacketID.ServerItemAcquire, item.mapIndex, AcquireTypeSuccess));
				return;
			case Identifier.Type.ItemEnt:
				// the sapling lasts as long as it binds (ItemEnt)
				if (!enemy) return;
				item.live = ReadAsset<XmlBuff>("x", "b", "xbuffent.jb").live;
				m.Send(Packet(ServerPacketID.ServerItemAcquire, item.mapIndex, AcquireTypeSuccessNotRemove));
				return;
			case Identifier.Type.ItemHider:
				if (item.side != unit.side) return;
				m.Send(Packet(ServerPacketID.ServerItemAcquire, item.mapIndex, AcquireTypeSuccessNotRemove));
				unit.buffs.Add(new Match.Buff { type = Identifier.Type.ItemHider, live = -1 });
				return;
		}
	}

	// The buff that an attack, health or move item gives, with its data's turns and value (the health item's is spent
	// at once).
	private static void ItemBuff(Match.Unit unit, Identifier.Type type)
	{
		if (type == Identifier.Type.ItemHealth) return;
		XmlBuff data = ReadAsset<XmlBuff>("x", "b", "xbuff" + type.ToString().ToLowerInvariant() + ".jb");
		unit.buffs.Add(new Match.Buff { type = type, live = data.live, value = data.values.FirstOrDefault() });
	}

	// Before ServerDie: Jason's first death leaves his tomb on his tile (ServerToken to Jason, which DeathJason reads),
	// and he waits for it to raise him.
	private void Dying(Match m, Match.Unit unit)
	{
		if (unit.type != Identifier.Type.Jason || m.units.Values.Any(u => u.owner == unit)) return;
		Match.Unit tomb = NewToken(m, unit, Identifier.Type.JasonTomb, unit.mapIndex);
		m.Send(Packet(ServerPacketID.ServerToken, unit.id, unit.side.account, tomb.id, tomb.type, unit.mapIndex, true));
		unit.place = Match.Place.Suspend;
		unit.standIn = tomb;
	}

	// After ServerDie: a unit that waited behind the dead one is gone with it (a tomb's Jason, a werewolf's other
	// form); the mourners of the dead one's side gain their first value of attack (SkillMourner.OnActionDie).
	private void Died(Match m, Match.Unit unit)
	{
		foreach (Match.Unit waiting in m.units.Values.Where(u => u.place == Match.Place.Suspend && u.standIn == unit)) waiting.place = Match.Place.Grave;
		if (unit.place != Match.Place.Grave) return;
		List<Match.Unit> mourners = unit.side.units.Where(u => u.Alive && u.type == Identifier.Type.Mourner).ToList();
		if (mourners.Count == 0) return;
		foreach (Match.Unit mourner in mourners) mourner.attack += mourner.data.values[0];
		m.Send(Packet(ServerPacketID.ServerSyncUnitAll, mourners.Count, mourners.Select(SyncValues)));
	}

	// ServerSyncUnit (i id, i attack, i health, i move, i mapIndex): the unit as the server has it.
	private static void SyncUnit(Match m, Match.Unit unit)
	{
		m.Send(Packet(ServerPacketID.ServerSyncUnit, SyncValues(unit)));
	}

	private static object[] SyncValues(Match.Unit unit)
	{
		return new object[] { unit.id, unit.attack, unit.health, unit.move, unit.mapIndex };
	}

	// The tiles on the map at these offsets from a tile.
	private static IEnumerable<int> Around(int mapIndex, IEnumerable<XmlEntity.Coord> offsets)
	{
		foreach (XmlEntity.Coord offset in offsets)
		{
			int x = mapIndex % Match.MapWidth + offset.x, y = mapIndex / Match.MapWidth + offset.y;
			if (x >= 0 && x < Match.MapWidth && y >= 0 && y < Match.MapHeight) yield return y * Match.MapWidth + x;
		}
	}
}
