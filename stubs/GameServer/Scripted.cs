// Stand-in for the game server: the matches against a scripted opponent, which the client's own code plays. A training
// (Assets/x/tr/xtrainingNN: the client's training script drives both sides over the player's connection, and may hand
// the opponent to the client-side AI), a challenge stage (Assets/x/ch/x<ChallengeLevel>: one turn's puzzle that the
// player may restart) and a unit tried from the card book (Assets/x/y/xtry: the player's hand is the unit, against the
// AI). The units' ids are the data's: mine 1001+, the opponent's 2001+, items 3001+, my cards 4001+, the opponent's
// 5001+; the server reads the same files as the client.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Server
{
	private const int MyLeaderId = 1000, OpponentLeaderId = 2000;
	private const int TryMana = 10;						// TurnManager.SetMana: the player's mana when trying a unit
	private const int TryCards = 24;
	private const int ChallengeHandCards = 3;			// ReceiveActionChallengeRestart deals the first three cards
	private const int SurrenderSkip = 2;				// SendActionSurrender.SurrenderType.Skip
	private const int TrainingLevelMax = 11;

	// The trainings in which the scripted opponent moves first (TrainingNNTurn01 plays the opponent's turn).
	private static readonly int[] trainingsOpponentFirst = { 2, 3 };

	partial void AddScriptedHandlers()
	{
		handlers[ClientPacketID.ClientChallengeRestart] = OnChallengeRestart;
	}

	// A training: the player's leader and cards and the opponent's as the data gives; the units and items it deploys
	// on the field (the client deploys them too, as ServerReady comes).
	private Match NewTraining(Account a, int level)
	{
		XmlTraining data = ReadAsset<XmlTraining>("x", "tr", "xtraining" + level.ToString("00") + ".jb");
		if (data == null || level < 1 || level > a.trainingLevel + 1) return null;
		Match m = NewMatch(GameTypeTraining, a);
		m.level = level;
		m.training = data;
		m.timed = false;
		m.ai = new Match.Side { account = -a.id, name = "Training", ai = true };
		m.me.leader = m.Add(m.me, MyLeaderId, Identifier.Type.LeaderWomanTallBeginnerTraining);
		m.ai.leader = m.Add(m.ai, OpponentLeaderId, (Identifier.Type)data.opponentLeaderType);
		m.ai.leader.health = m.ai.leader.maxHealth = data.opponentLeaderHealth;
		// the player's cards in their order: the first ones in the hand, the others drawn; the opponent holds its
		// cards from its first turn, as the AI's start cards come
		foreach (XmlTraining.cardData card in data.myCardDatas) m.me.stack.Add(m.Add(m.me, card.id, (Identifier.Type)card.type));
		foreach (XmlTraining.cardData card in data.opponentCardDatas) m.ai.start.Add(m.Add(m.ai, card.id, (Identifier.Type)card.type));
		m.first = trainingsOpponentFirst.Contains(level) ? m.ai : m.me;
		Deploy(m, m.me, data.myEntityDatas);
		Deploy(m, m.ai, data.opponentEntityDatas);
		return m;
	}

	// Units on their tiles; items under them or on an empty tile, as the side's (the client's Training and Challenge
	// give them their team). The data's tiles are as the player sees the board; the server's are as the first player
	// sees it (MapIndexChanger: the second player's board is turned round).
	private static void Deploy(Match m, Match.Side side, List<XmlChallenge.EntityData> entities)
	{
		foreach (XmlChallenge.EntityData e in entities)
		{
			int mapIndex = m.first == m.ai ? Match.MapWidth * Match.MapHeight - 1 - e.mapIndex : e.mapIndex;
			if (e.type < (int)Identifier.Type.Max)
			{
				Match.Unit unit = m.Add(side, e.id, (Identifier.Type)e.type);
				unit.place = Match.Place.Field;
				unit.mapIndex = mapIndex;
			}
			else
			{
				m.items.Add(new Match.Item { type = (Identifier.Type)e.type, mapIndex = mapIndex, live = ItemLive((Identifier.Type)e.type), side = side });
			}
		}
	}

	// A challenge stage: the player's cards and units, the opponent's units and its leader's health, the items on the
	// board; the player plays first, every turn with the stage's mana. A player plays the stages in their order.
	private Match NewChallenge(Account a, int level)
	{
		int index = ChallengeIndex(level);
		XmlChallenge data = index == 0 ? null : ReadAsset<XmlChallenge>("x", "ch", "x" + ((Challenge.ChallengeLevel)level).ToString().ToLowerInvariant() + ".jb");
		if (data == null || index > a.challengeLevel + 1) return null;
		Match m = NewMatch(GameTypeChallenge, a);
		m.level = level;
		m.challenge = data;
		m.timed = false;
		m.ai = new Match.Side { account = -a.id, name = "Challenge", ai = true, startDealt = true };
		SetUpChallenge(m);
		m.first = m.me;
		return m;
	}

	// The stage as it begins (again, at a restart): the leaders, the first cards in the hand, the units and items.
	private void SetUpChallenge(Match m)
	{
		XmlChallenge data = m.challenge;
		m.units.Clear();
		m.items.Clear();
		foreach (Match.Side side in m.Sides)
		{
			side.units.Clear();
			side.stack.Clear();
			side.hand.Clear();
			side.start.Clear();
		}
		m.me.leader = m.Add(m.me, MyLeaderId, Identifier.Type.LeaderWomanTallBeginnerTraining);
		m.ai.leader = m.Add(m.ai, OpponentLeaderId, Identifier.Type.LeaderAllianceSoldier);
		m.ai.leader.health = m.ai.leader.maxHealth = data.opponentLeaderHealth;
		foreach (XmlTraining.cardData card in data.myCardDatas.Take(ChallengeHandCards)) m.me.start.Add(m.Add(m.me, card.id, (Identifier.Type)card.type));
		foreach (XmlTraining.cardData card in data.opponentCardDatas) m.ai.hand.Add(m.Add(m.ai, card.id, (Identifier.Type)card.type));
		foreach (Match.Unit card in m.ai.hand) card.place = Match.Place.Hand;
		Deploy(m, m.me, data.myEntityDatas);
		Deploy(m, m.ai, data.opponentEntityDatas);
		foreach (XmlChallenge.EntityData e in data.neutralityItemDatas)
			m.items.Add(new Match.Item { type = (Identifier.Type)e.type, mapIndex = e.mapIndex, live = ItemLive((Identifier.Type)e.type) });
	}

	// A stage's place in the order of all stages (1 for the first beginner's, 0 for none): a player's challenge level
	// is the number of stages cleared (ChallengeBeginningWnd and its chapters count on it).
	private static int ChallengeIndex(int level)
	{
		List<int> levels = ((Challenge.ChallengeLevel[])Enum.GetValues(typeof(Challenge.ChallengeLevel)))
			.Where(l => l.ToString().StartsWith("Challenge")).Select(l => (int)l).OrderBy(l => l).ToList();
		return levels.IndexOf(level) + 1;
	}

	// ClientChallengeRestart: the stage begins again (ServerChallengeRestart: i sub, the leaders' ids and types, i turn
	// time), with the player's turn.
	private void OnChallengeRestart(Connection c, SP2Packet p)
	{
		Match m = MatchOf(c);
		if (m == null || m.gameType != GameTypeChallenge || m.over || !m.ready || m.SideOf(c) == null)
		{
			c.Send(Packet(ServerPacketID.ServerChallengeRestart, Error));
			return;
		}
		SetUpChallenge(m);
		foreach (Match.Side side in m.Sides)
		{
			side.leader.place = Match.Place.Field;
			side.leader.mapIndex = side == m.first ? Match.FirstLeaderMapIndex : Match.MapWidth * Match.MapHeight - 1 - Match.FirstLeaderMapIndex;
		}
		foreach (Match.Unit card in m.me.start) card.place = Match.Place.Hand;
		m.me.hand.AddRange(m.me.start);
		m.turn = 1;
		m.active = m.me;
		m.me.mana = Mana(m, m.me);
		c.Send(Packet(ServerPacketID.ServerChallengeRestart, Ok, m.me.leader.id, m.me.leader.type, m.ai.leader.id, m.ai.leader.type, TurnSeconds));
	}

	// Trying a unit: the player's hand and deck are the unit, against the AI with the data's card and mana.
	private Match NewTry(Account a, int type)
	{
		XmlTry data = ReadAsset<XmlTry>("x", "y", "xtry.jb");
		if (data == null || type <= (int)Identifier.Type.None || type >= (int)Identifier.Type.Max) return null;
		Match m = NewMatch(GameTypeTry, a);
		m.tryData = data;
		m.ai = new Match.Side { account = -a.id, name = "AI", ai = true };
		m.me.leader = m.Add(m.me, MyLeaderId, Identifier.Type.LeaderWomanTallBeginnerTry);
		m.ai.leader = m.Add(m.ai, OpponentLeaderId, Identifier.Type.LeaderWomanTallBeginnerTry);
		for (int i = 0; i < TryCards; ++i)
		{
			m.me.stack.Add(m.Add(m.me, 4001 + i, (Identifier.Type)type));
			m.ai.stack.Add(m.Add(m.ai, 5001 + i, (Identifier.Type)data.aiEntityType));
		}
		m.first = m.me;
		return m;
	}

	// A training or a challenge stage won the first time opens the next and gives the data's reward.
	partial void Reward(Match m, Account a)
	{
		if (m.gameType == GameTypeTraining && m.level > a.trainingLevel)
		{
			a.trainingLevel = m.level;
			a.gold += m.training.gold;
			a.gem += m.training.gem;
		}
		else if (m.gameType == GameTypeChallenge && ChallengeIndex(m.level) > a.challengeLevel)
		{
			a.challengeLevel = ChallengeIndex(m.level);
			a.gold += m.challenge.gold;
			a.gem += m.challenge.gem;
		}
	}
}
