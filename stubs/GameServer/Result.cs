// Stand-in for the game server: what a match's end gives a player besides its ServerResult. A ranked match moves the
// rank points, and the rank by the rank table (Assets/x/r/xrank); the cards a player played gain experience by the
// match's length and rise in level by the card level data (Assets/x/xentitylevel); the quests count the play (the
// quest data, Assets/x/xquestgive, names what: summons, magic, kills, the cards' mana, a friendly match) and what the
// account now has (levels, trainings and challenges cleared, its rank). The client hears of each before the result.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Server
{
	// Rank points that a ranked win gives and a ranked defeat takes.
	private const int WinRankPoints = 30, DefeatRankPoints = 20;
	// The mana of the cheap and the dear cards that the mana quests count ("3 mana or less", "6 mana or more").
	private const int LowMana = 3, HighMana = 6;
	// The quest data's type of the friendly match quest.
	private const QuestGiveManager.QuestType QuestTypeFriendly = (QuestGiveManager.QuestType)16;

	// The season the ranked matches count for (the operator ends it: EndSeason).
	public int Season = 1;

	// rank: point, type, streak, played, win, topPoint, ranking
	private void MoveRank(Account a, bool won)
	{
		int[] rank = a.rank;
		rank[0] = won ? rank[0] + WinRankPoints : Math.Max(0, rank[0] - DefeatRankPoints);
		rank[1] = (int)SeasonRank(rank[0]);
		rank[2] = won ? rank[2] + 1 : 0;
		rank[3]++;
		if (won) rank[4]++;
		rank[5] = Math.Max(rank[5], rank[0]);
		a.rankedSeason = Season;
	}

	// The cards that a side played: its units summoned and its magic cast.
	private static List<Match.Unit> Played(Match.Side side)
	{
		return side.units.Where(u => !u.IsLeader && (u.place == Match.Place.Field || u.place == Match.Place.Grave)).ToList();
	}

	// A magic card: its data gives it no health.
	private static bool IsMagic(Match.Unit unit)
	{
		return unit.data.health == 0;
	}

	// A match played with the player's own deck (a battle, a friendly match): the play's quests and the cards' levels.
	// Any match: the quests that count what the account has.
	private void Played(Match m, Match.Side side)
	{
		Connection c = side.connection;
		Account a = side.owner;
		if (m.gameType == GameTypeAI || m.gameType == GameTypeNormal || m.gameType == GameTypeFriendly)
		{
			List<Match.Unit> played = Played(side);
			CountQuest(c, a, QuestGiveManager.QuestType.QuestTypeSummon, played.Count(u => !IsMagic(u)));
			CountQuest(c, a, QuestGiveManager.QuestType.QuestTypeMagic, played.Count(IsMagic));
			CountQuest(c, a, QuestGiveManager.QuestType.QuestTypeUseLowMana, played.Count(u => u.data.mana <= LowMana));
			CountQuest(c, a, QuestGiveManager.QuestType.QuestTypeUseHighMana, played.Count(u => u.data.mana >= HighMana));
			CountQuest(c, a, QuestGiveManager.QuestType.QuestTypeKillUnit,
				m.Other(side).units.Count(u => !u.IsLeader && !IsMagic(u) && u.place == Match.Place.Grave));
			if (m.gameType == GameTypeFriendly) CountQuest(c, a, QuestTypeFriendly, 1);
			LevelCards(m, side, played);
		}
		UpdateQuests(c, a);
	}

	private void CountQuest(Connection c, Account a, QuestGiveManager.QuestType type, int amount)
	{
		if (amount > 0) AddQuestProgress(c, a, type, amount);
	}

	// Each card type played gains the experience that the match's length gives (the first entry whose seconds it does
	// not pass; a longer match gives the last entry's); its level is one more than the levels' experience it has
	// reached. A type's first experience makes its level (ServerEntityLevelInsert: i id, i type, i level, i exp), a
	// later one changes it (ServerEntityLevelUpdate: i type, i level, i exp).
	private void LevelCards(Match m, Match.Side side, List<Match.Unit> played)
	{
		XmlEntityLevel data = GameData<XmlEntityLevel>("x/xentitylevel");
		int seconds = (int)(DateTime.UtcNow - m.started).TotalSeconds;
		XmlEntityLevel.playTimeData time = data.playTimeDatas.FirstOrDefault(t => seconds <= t.second) ?? data.playTimeDatas.Last();
		Account a = side.owner;
		foreach (int type in played.Select(u => (int)u.type).Distinct())
		{
			Account.EntityLevel level = a.entityLevels.Find(l => l.type == type);
			bool first = level == null;
			if (first)
			{
				level = new Account.EntityLevel { id = a.entityLevels.Count == 0 ? 1 : a.entityLevels.Max(l => l.id) + 1, type = type };
				a.entityLevels.Add(level);
			}
			level.exp += time.exp;
			level.level = 1 + data.accumulationExps.Count(exp => level.exp >= exp);
			if (first) side.connection.Send(Packet(ServerPacketID.ServerEntityLevelInsert, level.id, level.type, level.level, level.exp));
			else side.connection.Send(Packet(ServerPacketID.ServerEntityLevelUpdate, level.type, level.level, level.exp));
		}
	}

	// The season ends: each account that played a ranked match in it has the season's reward for its top points at its
	// next login (SendSeasonRewards); in the next season its top points start from where it stands.
	public void EndSeason()
	{
		lock (state)
		{
			foreach (Account a in accounts.Values.Where(x => x.rankedSeason == Season))
			{
				a.seasonRewards.Add(new[] { Season, a.rank[5] });
				a.rank[5] = a.rank[0];
			}
			Season++;
		}
	}
}
