// Stand-in for the game server: the ranking, a player's deck, profile (nickname, nation), the first-time tutorials, the
// tutorial stage, friends and friendly match invitations. Other players are the accounts the server knows: those that
// logged in, and a few ranked players it starts with (they have never been online), so that the top ranking, the
// suggested friends and the search have someone to show. A test may act as another account through Act (below).
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Server
{
	// ReceiveActionHighRanking's sub types; the ranking is sent in pages of this size, at most Max entries.
	private const int RankingEmpty = 0, RankingContinue = 1, RankingEnd = 2, RankingPage = 50, RankingMax = 200;
	// ReceiveActionNickname's sub types; LobbyNicknameWnd's size limits.
	private const int NicknameSucceed = 0, NicknameError = 1, NicknameWrongSize = 2, NicknameExist = 3;
	private const int NicknameMin = 2, NicknameMax = 16;
	// SendActionFriends.SubType (requests) and ReceiveActionFriends.SubType (answers).
	private const int FriendsCheckConnect = 1, FriendsAdd = 2, FriendsDelete = 3, FriendsAccept = 4, FriendsSearch = 5,
		FriendsSuggest = 6, FriendsInfo = 7;
	private const int AnswerAdd = 0, AnswerDelete = 1, AnswerUpdate = 2, AnswerSearch = 3, AnswerSearchError = 4,
		AnswerSearchExist = 5, AnswerErrorFull = 6, AnswerError = 7, AnswerSearchSelf = 8, AnswerCurrentConnect = 9,
		AnswerSuggestedError = 10, AnswerSuggestedSucced = 11, AnswerErrorInfo = 12, AnswerInfo = 13;
	// FriendsData.Type; Friends.TypeMax per type; the client ends the suggestions at index 30.
	private const int Inactive = 0, RequestWait = 1, AcceptWait = 2, Friend = 3, FriendsTypeMax = 30, SuggestLast = 30;
	// SendActionFriendlyMatch.SubType (requests) and ReceiveActionFriendlyMatch.SubType (answers).
	private const int MatchRequest = 1, MatchAccept = 2, MatchReject = 3;
	private const int MatchErrorAccount = 0, MatchNotConnect = 1, MatchRequested = 3, MatchAccepted = 4, MatchRejected = 5;
	private const int DeckSize = 24;

	// The tutorial stage a new account starts at: 0 (None) leaves the lobby tutorial out, as the stand-in's accounts
	// always did; TutorialStageType.Intro (1) starts it, as TutorialStageManager steps it (Intro, NickName, Training01...).
	public int NewAccountTutorialStage;

	private int nextFriendLinkId = 1;
	// Accounts a test acts as (Act): online while the server runs; what the server sent them.
	private readonly Dictionary<Account, List<SP2Packet>> actors = new Dictionary<Account, List<SP2Packet>>();

	// The ranked players the server starts with: name, nation (Nation.Type), rank point, rank type (Rank.Type after
	// x/r/xrank's rating points), wins, leader, the two card types of their deck.
	private static readonly object[][] rankedPlayers =
	{
		new object[] { "Aria", 116, 3900, 18, 310, Identifier.Type.LeaderWomanBeginner, Identifier.Type.IceQueen, Identifier.Type.Golem },
		new object[] { "Borin", 219, 3100, 15, 254, Identifier.Type.LeaderManBeginner, Identifier.Type.Cannon, Identifier.Type.Healer },
		new object[] { "Chiyo", 108, 2250, 12, 190, Identifier.Type.LeaderWomanBeginner, Identifier.Type.Crossbowman, Identifier.Type.Frog },
		new object[] { "Dario", 72, 1200, 9, 121, Identifier.Type.LeaderManBeginner, Identifier.Type.Bomber, Identifier.Type.Chef },
		new object[] { "Elke", 54, 480, 5, 47, Identifier.Type.LeaderManBeginner, Identifier.Type.Archer, Identifier.Type.Warrior },
	};

	partial void AddSocialHandlers()
	{
		SeedRankedPlayers();
		handlers[ClientPacketID.ClientHighRanking] = (c, p) => OnHighRanking(c.Account);
		handlers[ClientPacketID.ClientHighRankDeck] = (c, p) => OnHighRankDeck(c.Account, p);
		handlers[ClientPacketID.ClientNationChange] = (c, p) => OnNationChange(c.Account, p);
		handlers[ClientPacketID.ClientNickname] = (c, p) => OnNickname(c.Account, p);
		handlers[ClientPacketID.ClientTutorial] = (c, p) => OnTutorial(c.Account, p);
		handlers[ClientPacketID.ClientTutorialStage] = (c, p) => c.Account.tutorialStage = p.PopInt();
		handlers[ClientPacketID.ClientFriends] = (c, p) => OnFriends(c.Account, p);
		handlers[ClientPacketID.ClientFriendlyMatch] = (c, p) => OnFriendlyMatch(c.Account, p);
	}

	// After login: the tutorials already seen, and the friend list (each with whether that player is online).
	partial void SendSocialData(Connection c, Account a)
	{
		a.lastSeen = DateTime.Now;
		c.Send(Packet(ServerPacketID.ServerTutorial, a.tutorialRanking, a.tutorialRoulette));
		List<object> list = a.friends.Select(pair => FriendValues(AccountById(pair.Key), pair.Value)).ToList<object>();
		c.Send(Packet(ServerPacketID.ServerFriends, AnswerAdd, list.Count, list));
	}

	private void SeedRankedPlayers()
	{
		foreach (object[] p in rankedPlayers)
		{
			Account a = new Account { id = ++nextAccountId, loginId = "ranked:" + p[0], name = (string)p[0], nation = (int)p[1] };
			a.rank = new[] { (int)p[2], (int)p[3], 2, (int)p[4] * 2, (int)p[4], (int)p[2] + 150, 0 };
			a.level = 10 + (int)p[3];
			a.lastSeen = DateTime.Now.AddHours(-a.id % 7 - 1);
			Account.Card leader = new Account.Card { id = nextCardId++, type = (int)(Identifier.Type)p[5] };
			a.leaders.Add(leader);
			a.selectLeaderId = leader.id;
			Account.Deck deck = new Account.Deck { id = 1, name = p[0] + "'s deck" };
			for (int i = 0; i < DeckSize; ++i)
			{
				Account.Card card = new Account.Card { id = nextCardId++, type = (int)(Identifier.Type)p[6 + i % 2] };
				a.cards.Add(card);
				deck.cards.Add(card);
			}
			a.decks.Add(deck);
			a.selectDeckId = deck.id;
			a.tutorialStage = (int)TutorialStage.TutorialStageType.End;
			accounts[a.loginId] = a;
		}
	}

	private Account AccountById(int id)
	{
		return accounts.Values.FirstOrDefault(a => a.id == id);
	}

	private static bool Named(Account a)
	{
		return a.name != "#";
	}

	private bool Online(Account a)
	{
		return actors.ContainsKey(a) || connections.Any(c => c.Account == a && c.Connected);
	}

	// A packet to an account: to its connection when it is online, to its record when a test acts as it.
	private void SendTo(Account a, SP2Packet packet)
	{
		List<SP2Packet> sent;
		if (actors.TryGetValue(a, out sent)) sent.Add(packet);
		foreach (Connection c in connections.Where(c => c.Account == a && c.Connected)) c.Send(packet);
	}

	// Runs a request as the account with that name would send it (the other side of a friend request or a friendly
	// match, when only one Player runs); from then on the account counts as online. Returns what the server sent it.
	public List<SP2Packet> Act(string name, ClientPacketID id, params object[] values)
	{
		lock (state)
		{
			Account a = accounts.Values.First(x => x.name == name);
			if (!actors.ContainsKey(a)) actors[a] = new List<SP2Packet>();
			SP2Packet packet = new SP2Packet((uint)id);
			foreach (object value in values) Push(packet, value);
			packet = new SP2Packet(packet.GetBuffer(), packet.GetBufferSize());
			if (id == ClientPacketID.ClientFriends) OnFriends(a, packet);
			else if (id == ClientPacketID.ClientFriendlyMatch) OnFriendlyMatch(a, packet);
			else throw new ArgumentException("no act for " + id);
			return actors[a];
		}
	}

	// The account a test acted as goes offline (as when that player quits the game).
	public void Leave(string name)
	{
		lock (state)
		{
			Account a = accounts.Values.First(x => x.name == name);
			actors.Remove(a);
			a.lastSeen = DateTime.Now;
		}
	}

	public Account AccountNamed(string name)
	{
		lock (state) return accounts.Values.FirstOrDefault(x => x.name == name);
	}

	// Ranking: the named players by rank point, then the earlier account.
	private List<Account> Ranking()
	{
		return accounts.Values.Where(Named).OrderByDescending(a => a.rank[0]).ThenBy(a => a.id).Take(RankingMax).ToList();
	}

	private void OnHighRanking(Account a)
	{
		List<Account> ranking = Ranking();
		if (ranking.Count == 0)
		{
			SendTo(a, Packet(ServerPacketID.ServerHighRanking, RankingEmpty, 0));
			return;
		}
		for (int start = 0; start < ranking.Count; start += RankingPage)
		{
			List<Account> page = ranking.Skip(start).Take(RankingPage).ToList();
			int sub = start + RankingPage >= ranking.Count ? RankingEnd : RankingContinue;
			// per player: name, account, point, rank type, ranking, nation (RankingWnd.AddHighRanks)
			SendTo(a, Packet(ServerPacketID.ServerHighRanking, sub, page.Count,
				page.Select((r, i) => new object[] { r.name, r.id, r.rank[0], r.rank[1], start + i + 1, r.nation })));
		}
	}

	// A player's selected deck: sub, account, deck id, deck name, 24 x (card id, type).
	private void OnHighRankDeck(Account a, SP2Packet p)
	{
		Account owner = AccountById(p.PopInt());
		Account.Deck deck = owner == null ? null : owner.decks.FirstOrDefault(d => d.id == owner.selectDeckId);
		if (deck == null || deck.cards.Count != DeckSize)
		{
			SendTo(a, Packet(ServerPacketID.ServerHighRankDeck, 1));
			return;
		}
		SendTo(a, Packet(ServerPacketID.ServerHighRankDeck, 0, owner.id, deck.id, deck.name,
			deck.cards.Select(card => new[] { card.id, card.type })));
	}

	private void OnNationChange(Account a, SP2Packet p)
	{
		a.nation = p.PopInt();
		SendTo(a, Packet(ServerPacketID.ServerNationChange, a.nation));
	}

	// The name must have LobbyNicknameWnd's size and be no other player's.
	private void OnNickname(Account a, SP2Packet p)
	{
		string name;
		p.PopString(out name);
		int nation = p.PopInt();
		if (string.IsNullOrEmpty(name) || name == "#")
			SendTo(a, Packet(ServerPacketID.ServerNickname, NicknameError));
		else if (name.Length < NicknameMin || name.Length > NicknameMax)
			SendTo(a, Packet(ServerPacketID.ServerNickname, NicknameWrongSize));
		else if (accounts.Values.Any(other => other != a && string.Equals(other.name, name, StringComparison.OrdinalIgnoreCase)))
			SendTo(a, Packet(ServerPacketID.ServerNickname, NicknameExist));
		else
		{
			a.name = name;
			a.nation = nation;
			SendTo(a, Packet(ServerPacketID.ServerNickname, NicknameSucceed, a.name, a.nation));
		}
	}

	private void OnTutorial(Account a, SP2Packet p)
	{
		a.tutorialRanking = p.PopInt();
		a.tutorialRoulette = p.PopInt();
	}

	// FriendsData as ReceiveActionFriends reads it: slot id, account, type, nation, point, rank type, name, last
	// seen (year, month, day, hour, minute), online.
	private object[] FriendValues(Account other, Account.FriendLink link)
	{
		DateTime seen = other.lastSeen;
		return new object[] { link.id, other.id, link.type, other.nation, other.rank[0], other.rank[1], other.name,
			seen.Year, seen.Month, seen.Day, seen.Hour, seen.Minute, Online(other) };
	}

	private int Count(Account a, int type)
	{
		return a.friends.Values.Count(link => link.type == type);
	}

	private void SetLink(Account a, Account other, int type)
	{
		Account.FriendLink link;
		if (!a.friends.TryGetValue(other.id, out link)) a.friends[other.id] = link = new Account.FriendLink { id = nextFriendLinkId++ };
		link.type = type;
	}

	private void OnFriends(Account a, SP2Packet p)
	{
		int sub = p.PopInt();
		if (sub == FriendsCheckConnect)
		{
			List<int> online = a.friends.Keys.Where(id => { Account f = AccountById(id); return f != null && Online(f); }).ToList();
			SendTo(a, Packet(ServerPacketID.ServerFriends, AnswerCurrentConnect, online.Count, online));
			return;
		}
		if (sub == FriendsSuggest)
		{
			List<Account> suggested = accounts.Values.Where(o => o != a && Named(o) && !a.friends.ContainsKey(o.id))
				.OrderByDescending(Online).ThenByDescending(o => o.lastSeen).Take(SuggestLast).ToList();
			if (suggested.Count == 0) SendTo(a, Packet(ServerPacketID.ServerFriends, AnswerSuggestedError));
			// index 1 starts the client's list, index 30 ends it and shows it
			for (int i = 0; i < suggested.Count; ++i)
			{
				int index = i == suggested.Count - 1 ? SuggestLast : i + 1;
				SendTo(a, Packet(ServerPacketID.ServerFriends, AnswerSuggestedSucced, index,
					FriendValues(suggested[i], new Account.FriendLink { id = suggested[i].id, type = Inactive })));
			}
			return;
		}
		if (sub == FriendsSearch)
		{
			string name;
			p.PopString(out name);
			Account found = accounts.Values.FirstOrDefault(o => Named(o) && string.Equals(o.name, name, StringComparison.OrdinalIgnoreCase));
			if (found == null) SendTo(a, Packet(ServerPacketID.ServerFriends, AnswerSearchError));
			else if (found == a) SendTo(a, Packet(ServerPacketID.ServerFriends, AnswerSearchSelf));
			else if (a.friends.ContainsKey(found.id)) SendTo(a, Packet(ServerPacketID.ServerFriends, AnswerSearchExist));
			else SendTo(a, Packet(ServerPacketID.ServerFriends, AnswerSearch,
				FriendValues(found, new Account.FriendLink { id = found.id, type = Inactive })));
			return;
		}
		Account other = AccountById(p.PopInt());
		if (other == null || other == a)
		{
			SendTo(a, Packet(ServerPacketID.ServerFriends, sub == FriendsInfo ? AnswerErrorInfo : AnswerError));
			return;
		}
		if (sub == FriendsAdd) AddFriend(a, other);
		else if (sub == FriendsAccept) AcceptFriend(a, other);
		else if (sub == FriendsDelete)
		{
			a.friends.Remove(other.id);
			other.friends.Remove(a.id);
			SendTo(a, Packet(ServerPacketID.ServerFriends, AnswerDelete, other.id));
			SendTo(other, Packet(ServerPacketID.ServerFriends, AnswerDelete, a.id));
		}
		else if (sub == FriendsInfo)
		{
			Account.Card leader = other.leaders.FirstOrDefault(l => l.id == other.selectLeaderId);
			// MyFriendsWnd.ShowFriendsInfo: account, leader type, level, point, rank type, streak, win, top point, ranking
			SendTo(a, Packet(ServerPacketID.ServerFriends, AnswerInfo, other.id, leader == null ? 0 : leader.type, other.level,
				other.rank[0], other.rank[1], other.rank[2], other.rank[4], other.rank[5], Ranking().IndexOf(other) + 1));
		}
		else SendTo(a, Packet(ServerPacketID.ServerFriends, AnswerError));
	}

	// A request: the asker waits (RequestWait), the other is asked (AcceptWait); both lists have limits.
	private void AddFriend(Account a, Account other)
	{
		if (a.friends.ContainsKey(other.id))
			SendTo(a, Packet(ServerPacketID.ServerFriends, AnswerSearchExist));
		else if (Count(a, Friend) >= FriendsTypeMax)
			SendTo(a, Packet(ServerPacketID.ServerFriends, AnswerErrorFull, Friend));
		else if (Count(other, AcceptWait) >= FriendsTypeMax || Count(other, Friend) >= FriendsTypeMax)
			SendTo(a, Packet(ServerPacketID.ServerFriends, AnswerErrorFull, AcceptWait));
		else
		{
			SetLink(a, other, RequestWait);
			SetLink(other, a, AcceptWait);
			SendTo(a, Packet(ServerPacketID.ServerFriends, AnswerAdd, 1, FriendValues(other, a.friends[other.id])));
			SendTo(other, Packet(ServerPacketID.ServerFriends, AnswerAdd, 1, FriendValues(a, other.friends[a.id])));
		}
	}

	private void AcceptFriend(Account a, Account other)
	{
		Account.FriendLink link;
		if (!a.friends.TryGetValue(other.id, out link) || link.type != AcceptWait)
		{
			SendTo(a, Packet(ServerPacketID.ServerFriends, AnswerError));
			return;
		}
		if (Count(a, Friend) >= FriendsTypeMax || Count(other, Friend) >= FriendsTypeMax)
		{
			SendTo(a, Packet(ServerPacketID.ServerFriends, AnswerErrorFull, Friend));
			return;
		}
		SetLink(a, other, Friend);
		SetLink(other, a, Friend);
		SendTo(a, Packet(ServerPacketID.ServerFriends, AnswerUpdate, other.id));
		SendTo(other, Packet(ServerPacketID.ServerFriends, AnswerUpdate, a.id));
	}

	// Invitations go to a friend who is online; the answer goes back to the one who asked.
	private void OnFriendlyMatch(Account a, SP2Packet p)
	{
		int sub = p.PopInt();
		Account other = AccountById(p.PopInt());
		Account.FriendLink link;
		if (other == null || !a.friends.TryGetValue(other.id, out link) || link.type != Friend)
		{
			if (sub != MatchReject) SendTo(a, Packet(ServerPacketID.ServerFriendlyMatch, MatchErrorAccount));
			return;
		}
		if (sub == MatchReject)
		{
			SendTo(other, Packet(ServerPacketID.ServerFriendlyMatch, MatchRejected, a.id));
			return;
		}
		if (!Online(other))
		{
			SendTo(a, Packet(ServerPacketID.ServerFriendlyMatch, MatchNotConnect));
			return;
		}
		if (sub == MatchRequest) SendTo(other, Packet(ServerPacketID.ServerFriendlyMatch, MatchRequested, a.id));
		else if (sub == MatchAccept)
		{
			SendTo(a, Packet(ServerPacketID.ServerFriendlyMatch, MatchAccepted));
			SendTo(other, Packet(ServerPacketID.ServerFriendlyMatch, MatchAccepted));
			StartFriendlyMatch(other, a);
		}
	}
}
