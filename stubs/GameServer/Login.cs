// Stand-in for the game server: the login exchange and the lobby data the client waits for after it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public partial class Server
{
	private void AddLoginHandlers()
	{
		handlers[ClientPacketID.ClientKey] = OnKey;
		handlers[ClientPacketID.ClientConnect] = OnConnect;
		handlers[ClientPacketID.ClientSyncTime] = (c, p) => c.Send(Packet(ServerPacketID.ServerSyncTime, p.PopInt()));
	}

	// The key only scrambles the login id; it holds no zero byte.
	private void OnKey(Connection c, SP2Packet p)
	{
		byte[] key = new byte[8];
		for (int i = 0; i < key.Length; ++i) key[i] = (byte)random.Next('A', 'Z' + 1);
		c.Key = key;
		c.Send(Packet(ServerPacketID.ServerKey, key));
	}

	// ecode is the hex of id[i] ^ key[i % k] ^ key[(n - i) % k].
	private static string DecodeLoginId(string ecode, byte[] key)
	{
		int n = ecode.Length / 2, k = key.Length;
		byte[] id = new byte[n];
		for (int i = 0; i < n; ++i)
			id[i] = (byte)(Convert.ToByte(ecode.Substring(i * 2, 2), 16) ^ key[i % k] ^ key[(n - i) % k]);
		return Encoding.ASCII.GetString(id);
	}

	private void OnConnect(Connection c, SP2Packet p)
	{
		int loginType = p.PopInt();
		byte[] ecode = p.PopBytes();
		if (c.Key == null || ecode == null)
		{
			c.Send(Packet(ServerPacketID.ServerConnect, 1));
			return;
		}
		if (Full(c)) return;
		string loginId = DecodeLoginId(Encoding.ASCII.GetString(ecode), c.Key);
		Account account;
		if (!accounts.TryGetValue(loginId, out account))
		{
			account = NewAccount(loginId, loginType);
			accounts[loginId] = account;
		}
		else if (connections.Any(other => other != c && other.Account == account && other.Connected))
		{
			c.Send(Packet(ServerPacketID.ServerConnect, 2));
			return;
		}
		c.Account = account;
		c.Send(Packet(ServerPacketID.ServerConnect, 0, account.id, account.loginType, account.name, account.nation));
		SendLobbyData(c, account);
	}

	// A new account starts with the beginner leader and a deck of two of each starter card.
	private static readonly Identifier.Type[] starterCards =
	{
		Identifier.Type.Archer, Identifier.Type.Fighter, Identifier.Type.Spearman, Identifier.Type.Warrior,
		Identifier.Type.Healer, Identifier.Type.AngryMan, Identifier.Type.ArmorMan, Identifier.Type.Bomber,
		Identifier.Type.Skateboarder, Identifier.Type.Poler, Identifier.Type.Chef, Identifier.Type.Maid
	};

	// What a test adds to each new account as it is made (a returning player's leaders or cards, say).
	public Action<Account> NewAccountSetup;

	private Account NewAccount(string loginId, int loginType)
	{
		Account account = new Account { id = ++nextAccountId, loginId = loginId, loginType = loginType, tutorialStage = NewAccountTutorialStage };
		Account.Card leader = new Account.Card { id = nextCardId++, type = (int)Identifier.Type.LeaderManBeginner };
		account.leaders.Add(leader);
		account.selectLeaderId = leader.id;
		Account.Deck deck = new Account.Deck { id = 1, name = "Deck 1" };
		foreach (Identifier.Type type in starterCards.Concat(starterCards))
		{
			Account.Card card = new Account.Card { id = nextCardId++, type = (int)type };
			account.cards.Add(card);
			deck.cards.Add(card);
		}
		account.decks.Add(deck);
		account.selectDeckId = deck.id;
		if (NewAccountSetup != null) NewAccountSetup(account);
		return account;
	}

	// Everything the lobby shows, then ServerPlayer, which lets the lobby finish loading.
	private void SendLobbyData(Connection c, Account a)
	{
		c.Send(Packet(ServerPacketID.ServerCard, a.cards.Count, a.cards.Select(card => new[] { card.id, card.type })));
		c.Send(Packet(ServerPacketID.ServerDeck, a.decks.Count, a.decks.Select(DeckValues)));
		c.Send(Packet(ServerPacketID.ServerLeader, a.leaders.Count, a.leaders.Select(l => new[] { l.id, l.type })));
		c.Send(Packet(ServerPacketID.ServerRank, a.rank));
		c.Send(Packet(ServerPacketID.ServerLevel, a.level, a.exp));
		SendCollectionData(c, a);
		SendShopData(c, a);
		SendRewardData(c, a);
		SendSocialData(c, a);
		SendResumeData(c, a);
		c.Send(Packet(ServerPacketID.ServerPlayer, a.gem, a.gold, a.fragment, a.selectDeckId, a.selectLeaderId,
			a.trainingLevel, a.challengeLevel, a.tutorialStage));
	}

	// What each area of the server adds to the lobby data, in its own file.
	partial void SendCollectionData(Connection c, Account a);
	partial void SendShopData(Connection c, Account a);
	partial void SendRewardData(Connection c, Account a);
	partial void SendSocialData(Connection c, Account a);
	partial void SendResumeData(Connection c, Account a);

	private static object[] DeckValues(Account.Deck deck)
	{
		List<object> values = new List<object> { deck.id, deck.name };
		foreach (Account.Card card in deck.cards)
		{
			values.Add(card.id);
			values.Add(card.type);
		}
		return values.ToArray();
	}
}
