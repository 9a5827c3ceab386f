// Stand-in for the game server: rewards' answers (the post box, quests, the daily visit, coupons, the app rating) and
// their part of the lobby data (quests, season rewards, the rating state, announcements). Quests come from the quest
// data the client reads (Assets/x/xquestgive), the visit rewards from the visit event (Assets/x/ev), season rewards
// from the season data (Assets/x/xseasonrewardNN with Assets/x/r/xrank). The server's day turns at midnight; a
// connected client hears of a new day (new daily quests, a new rotation shop) when it turns.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

public partial class Server
{
	// PresentItem's titles (TextType PresentItem_SetLabelTitleNN).
	private const int PresentTitleCoupon = 2, PresentTitleSeason = 3, PresentTitleVisit = 4, PresentTitleRoulette = 11,
		PresentTitleWelcome = 17;
	private const int PresentDays = 30;
	private const int MaxPresents = 300;

	// Coupons: code -> kind (an account uses one coupon of a kind), what it gives, its last day (0: none), and whether
	// one player only may use it.
	private class Coupon
	{
		public int kind;
		public PresentData.Type type;
		public int quantity;
		public int lastDay;
		public bool once;
		public bool used;
	}

	private readonly Dictionary<string, Coupon> coupons = new Dictionary<string, Coupon>
	{
		{ "VIRTUETACTICS2017", new Coupon { kind = 1, type = PresentData.Type.Gem, quantity = 100 } },
		{ "GRANDOPENING2016", new Coupon { kind = 2, type = PresentData.Type.Gold, quantity = 1000, lastDay = 20161231 } },
		{ "FRIENDGIFT000001", new Coupon { kind = 3, type = PresentData.Type.Fragment, quantity = 100, once = true } },
	};

	private int announcementNumber;
	private DateTime announcementDate;
	private Timer dayTimer;

	// The server's clock; tests move it on to see a new day.
	public TimeSpan ClockShift;

	private DateTime ClockNow { get { return DateTime.Now + ClockShift; } }

	// The team posts an announcement: connected players see it now, the others when they log in.
	public void Announce(int number)
	{
		lock (state)
		{
			announcementNumber = number;
			announcementDate = ClockNow;
			foreach (Connection c in connections.Where(x => x.Account != null && x.Connected)) SendAnnouncement(c, c.Account);
		}
	}

	partial void AddRewardHandlers()
	{
		handlers[ClientPacketID.ClientExchange] = OnExchange;
		handlers[ClientPacketID.ClientPresent] = OnPresent;
		handlers[ClientPacketID.ClientVisit] = OnVisit;
		handlers[ClientPacketID.ClientCoupon] = OnCoupon;
		handlers[ClientPacketID.ClientAppReview] = OnAppReview;
	}

	partial void SendRewardData(Connection c, Account a)
	{
		if (dayTimer == null) dayTimer = new Timer(CheckDay, null, 1000, 1000);
		// A new account's post box holds the welcome gifts.
		if (a.presents == null)
		{
			a.presents = new List<Account.Present>();
			AddPresent(a, PresentData.Type.Gold, 0, 500, PresentTitleWelcome);
			AddPresent(a, PresentData.Type.Gem, 0, 100, PresentTitleWelcome);
			AddPresent(a, PresentData.Type.Pack, (int)PackOpenWnd.PackType.PackNormal, 1, PresentTitleWelcome);
		}
		// A new session's client has none of the post box yet: it asks for it (ClientPresent).
		foreach (Account.Present present in a.presents) present.sent = false;
		if (a.quests == null) NewQuests(a);
		if (a.questDate != DayNumber(ClockNow)) ChangeQuestDay(a);
		UpdateQuestValues(a);
		c.Send(Packet(ServerPacketID.ServerQuest, 0, a.quests.Count, a.quests.Select(QuestValues)));
		c.Send(Packet(ServerPacketID.ServerAppReview, a.appReviewRejection, a.appReviewAgree));
		SendSeasonRewards(c, a);
		SendAnnouncement(c, a);
	}

	//***********************************************************
	// Post box
	//***********************************************************

	private Account.Present AddPresent(Account a, PresentData.Type type, int subType, int quantity, int title)
	{
		if (a.presents.Count >= MaxPresents) return null;
		Account.Present present = new Account.Present
		{
			id = a.presents.Count == 0 ? 1 : a.presents.Max(x => x.id) + 1,
			type = type,
			subType = subType,
			quantity = quantity,
			title = title,
			limit = ClockNow.Date.AddDays(PresentDays + 1).AddMinutes(-1),
		};
		a.presents.Add(present);
		return present;
	}

	// A present into the post box, and to the client now.
	private void GivePresent(Connection c, Account a, PresentData.Type type, int subType, int quantity, int title)
	{
		Account.Present present = AddPresent(a, type, subType, quantity, title);
		if (present == null) c.Send(Packet(ServerPacketID.ServerPresent, 3));
		else SendPresents(c, new[] { present });
	}

	// ServerPresent 0: the presents, each with its expiry.
	private void SendPresents(Connection c, IList<Account.Present> presents)
	{
		foreach (Account.Present present in presents) present.sent = true;
		c.Send(Packet(ServerPacketID.ServerPresent, 0, presents.Count, presents.Select(x => new object[]
			{ x.id, x.sender, x.type, x.subType, x.quantity, x.title, DateValues(x.limit) })));
	}

	// The post box's news: expired presents go (ServerPresent 1), those the client doesn't have yet come.
	private void OnPresent(Connection c, SP2Packet p)
	{
		Account a = c.Account;
		if (a == null || a.presents == null) return;
		List<Account.Present> expired = a.presents.Where(x => x.limit < ClockNow).ToList();
		a.presents.RemoveAll(expired.Contains);
		if (expired.Any(x => x.sent))
		{
			List<Account.Present> gone = expired.Where(x => x.sent).ToList();
			c.Send(Packet(ServerPacketID.ServerPresent, 1, gone.Count, gone.Select(x => x.id)));
		}
		SendPresents(c, a.presents.Where(x => !x.sent).ToList());
	}

	// Gives what a present or a quest holds: gold, gems and fragments to the account (the client adds them from
	// ServerExchange), a card, a pack or a leader with the packets that show it.
	private void GiveReward(Connection c, Account a, PresentData.Type type, int subType, int quantity)
	{
		if (type == PresentData.Type.Gold) a.gold += quantity;
		else if (type == PresentData.Type.Gem) a.gem += quantity;
		else if (type == PresentData.Type.Fragment) a.fragment += quantity;
		else if (type == PresentData.Type.Pack) OpenPack(c, a, subType, PackCards * quantity);
		else if (type == PresentData.Type.Leader) AddLeader(c, a, subType);
		else if (type == PresentData.Type.Card)
		{
			for (int i = 0; i < quantity; ++i)
			{
				Account.Card card = new Account.Card { id = nextCardId++, type = subType };
				a.cards.Add(card);
				c.Send(Packet(ServerPacketID.ServerCardInsert, card.id, card.type));
			}
			UpdateQuests(c, a);
		}
	}

	private static bool CanHold(Account a, PresentData.Type type, int subType, int quantity)
	{
		if (type == PresentData.Type.Pack) return a.cards.Count + PackCards * quantity <= MaxCards;
		if (type == PresentData.Type.Card) return a.cards.Count + quantity <= MaxCards;
		if (type == PresentData.Type.Leader) return !a.leaders.Any(l => l.type == subType);
		return true;
	}

	// ServerExchange: 0 (a present) or 1 (a quest), its id, what it gave | 2 (no such present, quest not complete, or
	// no room for what it holds).
	private void OnExchange(Connection c, SP2Packet p)
	{
		Account a = c.Account;
		if (a == null) return;
		SendActionExchange.SubType subType = (SendActionExchange.SubType)p.PopInt();
		int id = p.PopInt();
		if (subType == SendActionExchange.SubType.Present && a.presents != null)
		{
			Account.Present present = a.presents.Find(x => x.id == id);
			if (present != null && CanHold(a, present.type, present.subType, present.quantity))
			{
				a.presents.Remove(present);
				c.Send(Packet(ServerPacketID.ServerExchange, 0, id, present.type, present.subType, present.quantity));
				GiveReward(c, a, present.type, present.subType, present.quantity);
				return;
			}
		}
		else if (subType == SendActionExchange.SubType.Quest && a.quests != null)
		{
			Account.Quest quest = a.quests.Find(x => x.id == id);
			XmlQuestGive.QuestGive give = quest == null ? null : QuestGive(quest.type, quest.subType);
			if (give != null && quest.state == QuestState.Complete &&
				CanHold(a, (PresentData.Type)give.rewardType, give.rewardSubType, give.rewardQuantity))
			{
				quest.state = QuestState.Finish;
				c.Send(Packet(ServerPacketID.ServerExchange, 1, id, give.rewardType, give.rewardSubType, give.rewardQuantity));
				GiveReward(c, a, (PresentData.Type)give.rewardType, give.rewardSubType, give.rewardQuantity);
				// An achievement's next step follows it.
				if (give.kind == (int)QuestGiveManager.QuestKind.QuestKindAchievement && QuestGive(give.type, give.subType + 1) != null)
				{
					Account.Quest next = NewQuest(a, give.type, give.subType + 1, QuestState.InProgress);
					UpdateQuestValues(a);
					c.Send(Packet(ServerPacketID.ServerQuest, 0, 1, QuestValues(next)));
				}
				return;
			}
		}
		c.Send(Packet(ServerPacketID.ServerExchange, 2));
	}

	//***********************************************************
	// Quests
	//***********************************************************

	private static XmlQuestGive questData;

	private static XmlQuestGive.QuestGive QuestGive(int type, int subType)
	{
		lock (dataLock)
		{
			if (questData == null) questData = GameData<XmlQuestGive>("x/xquestgive");
		}
		return questData.questGives.Find(x => x.type == type && x.subType == subType);
	}

	private static IEnumerable<XmlQuestGive.QuestGive> QuestGives(QuestGiveManager.QuestKind kind)
	{
		QuestGive(0, 0);
		return questData.questGives.Where(x => x.kind == (int)kind);
	}

	private static object[] QuestValues(Account.Quest q)
	{
		return new object[] { q.id, q.type, q.subType, q.state, q.value01, q.value02 };
	}

	private static Account.Quest NewQuest(Account a, int type, int subType, QuestState state)
	{
		Account.Quest quest = new Account.Quest
		{
			id = a.quests.Count == 0 ? 1 : a.quests.Max(x => x.id) + 1,
			type = type,
			subType = subType,
			state = state,
			value02 = a.questDate,
		};
		a.quests.Add(quest);
		return quest;
	}

	// A new account's quests: the daily ones and the first step of each achievement. Today's random daily quest
	// comes with the day (ChangeQuestDay).
	private void NewQuests(Account a)
	{
		a.quests = new List<Account.Quest>();
		foreach (XmlQuestGive.QuestGive give in QuestGives(QuestGiveManager.QuestKind.QuestKindDaily))
			NewQuest(a, give.type, give.subType, QuestState.InProgress);
		foreach (XmlQuestGive.QuestGive give in QuestGives(QuestGiveManager.QuestKind.QuestKindAchievement)
			.Where(x => QuestGive(x.type, x.subType - 1) == null))
			NewQuest(a, give.type, give.subType, QuestState.InProgress);
	}

	// The random daily quest of a day: the same for everyone.
	private static XmlQuestGive.QuestGive TodaysRandomQuest(int date)
	{
		List<XmlQuestGive.QuestGive> gives = QuestGives(QuestGiveManager.QuestKind.QuestKindDailyRandom).ToList();
		return gives[date % gives.Count];
	}

	// A new day: the daily quests start again and today's random daily quest replaces yesterday's, as the client's
	// Quest.InitDayily does on ServerQuestChangeDay (date, today's quest id, its type). Returns yesterday's random
	// quests, which are gone.
	private List<Account.Quest> ChangeQuestDay(Account a)
	{
		a.questDate = DayNumber(ClockNow);
		foreach (Account.Quest quest in a.quests.Where(x => QuestKind(x) == QuestGiveManager.QuestKind.QuestKindDaily))
		{
			quest.state = QuestState.InProgress;
			quest.value01 = 0;
			quest.value02 = a.questDate;
		}
		List<Account.Quest> old = a.quests.Where(x => QuestKind(x) == QuestGiveManager.QuestKind.QuestKindDailyRandom).ToList();
		a.quests.RemoveAll(old.Contains);
		XmlQuestGive.QuestGive today = TodaysRandomQuest(a.questDate);
		NewQuest(a, today.type, today.subType, QuestState.InProgress);
		return old;
	}

	private static QuestGiveManager.QuestKind QuestKind(Account.Quest quest)
	{
		XmlQuestGive.QuestGive give = QuestGive(quest.type, quest.subType);
		return give == null ? QuestGiveManager.QuestKind.QuestKindNone : (QuestGiveManager.QuestKind)give.kind;
	}

	// The quests that count what the account has: its level, its training and challenge progress, its different cards,
	// its cards levelled up, its rank. A quest in progress is complete when its count reaches the quest's goal. Returns
	// the quests that changed.
	private static List<Account.Quest> UpdateQuestValues(Account a)
	{
		List<Account.Quest> changed = new List<Account.Quest>();
		foreach (Account.Quest quest in a.quests.Where(x => x.state == QuestState.InProgress))
		{
			int value = quest.value01;
			switch ((QuestGiveManager.QuestType)quest.type)
			{
				case QuestGiveManager.QuestType.QuestTypeLevel: value = a.level; break;
				case QuestGiveManager.QuestType.QuestTypeTraining: value = a.trainingLevel; break;
				case QuestGiveManager.QuestType.QuestTypeChallenge: value = a.challengeLevel; break;
				case QuestGiveManager.QuestType.QuestTypeCollect: value = a.cards.Select(x => x.type).Distinct().Count(); break;
				case QuestGiveManager.QuestType.QuestTypeEntityLevel:
				case QuestGiveManager.QuestType.QuestTypeEntityLevel2: value = a.entityLevels.Count(x => x.level > 1); break;
				case (QuestGiveManager.QuestType)global::QuestGive.PassRankUp: value = a.rank[1]; break;
			}
			XmlQuestGive.QuestGive give = QuestGive(quest.type, quest.subType);
			QuestState stateNow = give != null && value >= give.completeValue01 ? QuestState.Complete : QuestState.InProgress;
			if (value == quest.value01 && stateNow == quest.state) continue;
			quest.value01 = value;
			quest.state = stateNow;
			changed.Add(quest);
		}
		return changed;
	}

	// ServerQuest 1 for each quest whose count changed (a quest just complete shows QuestCompleteWnd).
	private void UpdateQuests(Connection c, Account a)
	{
		if (a.quests == null) return;
		foreach (Account.Quest quest in UpdateQuestValues(a)) c.Send(Packet(ServerPacketID.ServerQuest, 1, QuestValues(quest)));
	}

	// For the other areas of the server (battles): counts something done toward the quests of that type.
	internal void AddQuestProgress(Connection c, Account a, QuestGiveManager.QuestType type, int amount)
	{
		if (a.quests == null) return;
		foreach (Account.Quest quest in a.quests.Where(x => x.type == (int)type && x.state == QuestState.InProgress))
		{
			quest.value01 += amount;
			XmlQuestGive.QuestGive give = QuestGive(quest.type, quest.subType);
			if (give != null && quest.value01 >= give.completeValue01) quest.state = QuestState.Complete;
			c.Send(Packet(ServerPacketID.ServerQuest, 1, QuestValues(quest)));
		}
	}

	// Each second: a connected account whose day has passed gets the new day's quests and rotation shop.
	private void CheckDay(object unused)
	{
		try
		{
			if (!listener.Server.IsBound) throw new ObjectDisposedException("listener");
		}
		catch (ObjectDisposedException)
		{
			dayTimer.Dispose();
			return;
		}
		lock (state)
		{
			foreach (Connection c in connections.Where(x => x.Account != null && x.Connected && x.Account.quests != null))
			{
				Account a = c.Account;
				if (a.questDate == DayNumber(ClockNow)) continue;
				foreach (Account.Quest quest in ChangeQuestDay(a)) c.Send(Packet(ServerPacketID.ServerQuest, 2, quest.id));
				Account.Quest today = a.quests[a.quests.Count - 1];
				c.Send(Packet(ServerPacketID.ServerQuestChangeDay, a.questDate, today.id, today.type));
				foreach (Account.Quest quest in a.quests.Where(x => QuestKind(x) == QuestGiveManager.QuestKind.QuestKindDaily))
					c.Send(Packet(ServerPacketID.ServerQuest, 1, QuestValues(quest)));
				UpdateRotation(a);
				SendRotation(c, a, 1);
			}
		}
	}

	//***********************************************************
	// Visit, coupons, season rewards, rating, announcements
	//***********************************************************

	private static XmlEventInfo visitEvent;

	// ServerVisit: the days visited in the visit event. A first visit on a day counts one more day and puts that
	// day's fragments (the event's values: day, fragments) in the post box; after its last day the event starts again.
	private void OnVisit(Connection c, SP2Packet p)
	{
		Account a = c.Account;
		if (a == null || a.presents == null) return;
		lock (dataLock)
		{
			if (visitEvent == null) visitEvent = GameData<XmlEventInfo>("x/ev/x" + EventWnd.EventType.EventTypeVisit);
		}
		int today = DayNumber(ClockNow);
		if (a.visitDate != today)
		{
			a.visitDate = today;
			a.visitDay = a.visitDay % visitEvent.eventValues.Count + 1;
			XmlEventInfo.EventValue value = visitEvent.eventValues.Find(x => x.value01 == a.visitDay);
			if (value != null) GivePresent(c, a, PresentData.Type.Fragment, 0, value.value02, PresentTitleVisit);
		}
		c.Send(Packet(ServerPacketID.ServerVisit, a.visitDay));
	}

	// ServerCoupon: 0 (what it gives is in the post box) | 1 unusable | 2 no such code | 3 a coupon of its kind used |
	// 4 used by another player | 5 expired.
	private void OnCoupon(Connection c, SP2Packet p)
	{
		Account a = c.Account;
		if (a == null || a.presents == null) return;
		string code;
		p.PopString(out code);
		Coupon coupon;
		int result = 0;
		if (code == null || !coupons.TryGetValue(code.ToUpperInvariant(), out coupon)) result = 2;
		else if (coupon.lastDay != 0 && DayNumber(ClockNow) > coupon.lastDay) result = 5;
		else if (a.couponKinds.Contains(coupon.kind)) result = 3;
		else if (coupon.once && coupon.used) result = 4;
		else if (a.presents.Count >= MaxPresents) result = 1;
		else
		{
			a.couponKinds.Add(coupon.kind);
			coupon.used = true;
			GivePresent(c, a, coupon.type, 0, coupon.quantity, PresentTitleCoupon);
		}
		c.Send(Packet(ServerPacketID.ServerCoupon, result));
	}

	// The season's rank of a top point, as SeasonRewardManager reckons it from the rank table.
	private static Rank.Type SeasonRank(int topPoint)
	{
		XmlRank rank = GameData<XmlRank>("x/r/xrank");
		Rank.Type type = Rank.Type.Bronze3;
		foreach (int point in rank.ratingPoints)
		{
			if (topPoint <= point) return type;
			++type;
		}
		return Rank.Type.Bronze3;
	}

	// The rewards of the seasons that ended go to the post box, and ServerSeasonReward shows them: 2 for each but
	// the last (season, top point), 3 for the last.
	private void SendSeasonRewards(Connection c, Account a)
	{
		for (int i = 0; i < a.seasonRewards.Count; ++i)
		{
			int season = a.seasonRewards[i][0], topPoint = a.seasonRewards[i][1];
			XmlSeasonReward data = GameData<XmlSeasonReward>("x/xseasonreward" + season.ToString("00"));
			Rank.Type rank = SeasonRank(topPoint);
			int tier = rank >= Rank.Type.Silver3 ? (int)rank - ((int)rank - (int)Rank.Type.Silver3) % 3 : 0;
			XmlSeasonReward.SeasonReward reward = data == null ? null : data.seasonRewards.Find(x => x.rankType == tier);
			if (reward != null)
			{
				foreach (XmlSeasonReward.DisPlay display in reward.disPlays)
					AddPresent(a, (PresentData.Type)display.type, display.subType, display.quantity, PresentTitleSeason);
			}
			c.Send(Packet(ServerPacketID.ServerSeasonReward, i == a.seasonRewards.Count - 1 ? 3 : 2, season, topPoint));
		}
		a.seasonRewards.Clear();
	}

	private void OnAppReview(Connection c, SP2Packet p)
	{
		Account a = c.Account;
		if (a == null) return;
		a.appReviewRejection = p.PopInt();
		a.appReviewAgree = p.PopInt();
	}

	private void SendAnnouncement(Connection c, Account a)
	{
		if (announcementNumber == 0 || a.announcementSeen >= announcementNumber) return;
		a.announcementSeen = announcementNumber;
		c.Send(Packet(ServerPacketID.ServerAnnouncement, announcementDate.Year, announcementDate.Month, announcementDate.Day,
			announcementNumber));
	}
}
