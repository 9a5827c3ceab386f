// Stand-in for the game server: the shops' answers (buying a pack, a leader, gems or a ticket; receipts; the rotation
// shop; the roulette) and their part of the lobby data. Prices and contents come from the shop data that the client
// reads (Assets/x/s), a pack's cards are drawn from the card data (Assets/x/e). Cash products go through the store,
// which the server can't reach: it hands out the payload, and refuses every receipt, which it can't verify.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public partial class Server
{
	private const int MaxCards = 300;
	private const int MaxSameCards = 2;             // more of a type than this turn into fragments
	private const int PackCards = 5;                // cards in a pack given as a present or a reward
	private const int RouletteHours = 4;

	// The roulette's four fields (RoulettePresentData 3001..3004): what each gives, into the post box.
	private static readonly int[,] rouletteRewards =
	{
		{ (int)PresentData.Type.Gold, 100 },
		{ (int)PresentData.Type.Gold, 300 },
		{ (int)PresentData.Type.Fragment, 20 },
		{ (int)PresentData.Type.Gem, 5 },
	};

	// For tests: makes the account of that login id (a guest's is its device id) if it has none yet, and changes it as
	// play that the test does not go through would have (a tutorial stage passed, a ticket, cards, a season ended).
	// The client sees the change at its next login.
	public void PrepareAccount(string loginId, Action<Account> change)
	{
		lock (state)
		{
			Account account;
			if (!accounts.TryGetValue(loginId, out account))
			{
				account = NewAccount(loginId, (int)SendActionConnect.LoginType.Device);
				accounts[loginId] = account;
			}
			change(account);
		}
	}

	partial void AddShopHandlers()
	{
		handlers[ClientPacketID.ClientBuy] = OnBuy;
		handlers[ClientPacketID.ClientReceipt] = OnReceipt;
		handlers[ClientPacketID.ClientRotationShop] = OnRotationShop;
		handlers[ClientPacketID.ClientRoulette] = OnRoulette;
	}

	partial void SendShopData(Connection c, Account a)
	{
		c.Send(Packet(ServerPacketID.ServerFree, a.freePackTaken ? Free.Type.Accept : Free.Type.Give));
		c.Send(Packet(ServerPacketID.ServerLimitedProduct, 1, a.limitedProducts.Count,
			a.limitedProducts.Select(l => new[] { l.Key, l.Value })));
		SendTicket(c, a);
		c.Send(Packet(ServerPacketID.ServerRoulette, 0, DateValues(a.rouletteOpen)));
		UpdateRotation(a);
		SendRotation(c, a, 0);
	}

	//***********************************************************
	// Game data
	//***********************************************************

	private static readonly object dataLock = new object();
	private static List<XmlShop.Product> products;
	private static Dictionary<int, int> cardRarities;
	private static XmlFragment fragments;

	// An Xml* class from its bundle file, as AssetBundleLoader.LoadXml reads it ("x/s/xshoppack").
	private static T GameData<T>(string shortName)
	{
		string file = Path.Combine(Application.dataPath, shortName.ToLower() + ".jb");
		if (!File.Exists(file)) return default(T);
		using (FileStream stream = File.OpenRead(file))
			return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
	}

	private static void LoadShopData()
	{
		lock (dataLock)
		{
			if (products != null) return;
			List<XmlShop.Product> all = new List<XmlShop.Product>();
			foreach (string name in new[] { "xshoppack", "xshopleader", "xshopgem_kr", "xshopgem_us", "xshopticket_kr", "xshopticket_us" })
			{
				XmlShop shop = GameData<XmlShop>("x/s/" + name);
				if (shop != null) all.AddRange(shop.products.Where(p => !all.Any(q => q.productId == p.productId)));
			}
			fragments = GameData<XmlFragment>("x/xfragment");
			// The cards a pack can hold: the units and magic with card data, less the tokens that cards make and the
			// training and challenge soldiers.
			Dictionary<int, XmlEntity> entities = new Dictionary<int, XmlEntity>();
			foreach (Identifier.Type type in Enum.GetValues(typeof(Identifier.Type)))
			{
				if (type <= Identifier.Type.None || type >= Identifier.Type.Max || entities.ContainsKey((int)type)) continue;
				XmlEntity entity = GameData<XmlEntity>("x/e/x" + type);
				if (entity != null && !type.ToString().Contains("Marine")) entities[(int)type] = entity;
			}
			HashSet<int> tokens = new HashSet<int>(entities.Values.Select(e => e.tokenIdentifierType));
			cardRarities = entities.Where(e => !tokens.Contains(e.Key) && e.Value.rarity > 0)
				.ToDictionary(e => e.Key, e => e.Value.rarity);
			products = all;
		}
	}

	private static XmlShop.Product FindProduct(int productId)
	{
		LoadShopData();
		return products.Find(p => p.productId == productId);
	}

	private static int Rarity(int cardType)
	{
		LoadShopData();
		int rarity;
		return cardRarities.TryGetValue(cardType, out rarity) ? rarity : 1;
	}

	private static XmlFragment.FragmentValue FragmentOf(int rarity)
	{
		LoadShopData();
		return fragments.fragmentValues.Find(f => f.rarity == rarity);
	}

	//***********************************************************
	// Buying
	//***********************************************************

	private void SendBuyError(Connection c, int subType)
	{
		c.Send(Packet(ServerPacketID.ServerBuy, subType));
	}

	// ServerBuy: 0 and (currency, price, productId, free pack) | 1 no such product | 2 not sold for gold or gems |
	// 3 too little gold or gems | 4 not a pack or leader | 5 no more of it (sold out, card or leader list full, leader
	// owned). Then what was bought: the pack opened (ServerPackOpen, ServerCardInsert) or the leader (ServerLeaderInsert).
	// A cash product is paid through the store: ServerPayload gives the purchase its payload.
	private void OnBuy(Connection c, SP2Packet p)
	{
		Account a = c.Account;
		if (a == null) return;
		int productId = p.PopInt();
		bool free = p.PopBool();
		XmlShop.Product product = FindProduct(productId);
		if (product == null)
		{
			SendBuyError(c, 1);
			return;
		}
		if (product.payType == (int)XmlShop.PayType.Cash)
		{
			c.Send(Packet(ServerPacketID.ServerPayload, 0, a.id + "-" + productId + "-" + DateTime.Now.Ticks, productId));
			return;
		}
		int bought;
		a.limitedProducts.TryGetValue(productId, out bought);
		bool useFree = free && productId == (int)XmlShop.Product.Type.DiaFirst && !a.freePackTaken;
		int price = useFree ? 0 : product.payQuantity;
		int subType = 0;
		if (product.payType != (int)XmlShop.PayType.Gold && product.payType != (int)XmlShop.PayType.Gem) subType = 2;
		else if (product.productType != (int)XmlShop.ProductType.Pack && product.productType != (int)XmlShop.ProductType.Leader) subType = 4;
		else if (product.purchaseNumber != 0 && bought >= product.purchaseNumber) subType = 5;
		else if (product.productType == (int)XmlShop.ProductType.Pack && a.cards.Count + product.productQuantity > MaxCards) subType = 5;
		else if (product.productType == (int)XmlShop.ProductType.Leader && a.leaders.Any(l => l.type == product.productSubType)) subType = 5;
		else if ((product.payType == (int)XmlShop.PayType.Gold ? a.gold : a.gem) < price) subType = 3;
		if (subType != 0)
		{
			SendBuyError(c, subType);
			return;
		}
		if (product.payType == (int)XmlShop.PayType.Gold) a.gold -= price;
		else a.gem -= price;
		if (useFree) a.freePackTaken = true;
		c.Send(Packet(ServerPacketID.ServerBuy, 0, product.payType, price, productId, useFree));
		if (product.purchaseNumber != 0)
		{
			a.limitedProducts[productId] = bought + 1;
			c.Send(Packet(ServerPacketID.ServerLimitedProduct, bought == 0 ? 0 : 2, productId, bought + 1));
		}
		if (product.productType == (int)XmlShop.ProductType.Pack) OpenPack(c, a, product.productSubType, product.productQuantity);
		else AddLeader(c, a, product.productSubType);
	}

	private void AddLeader(Connection c, Account a, int type)
	{
		Account.Card leader = new Account.Card { id = nextCardId++, type = type };
		a.leaders.Add(leader);
		c.Send(Packet(ServerPacketID.ServerLeaderInsert, leader.id, leader.type));
		NoticeWealth(a, type);
	}

	// A card of the pack's kind: a normal pack is mostly common cards, a premium or season pack rare and better ones.
	private int DrawCard(int packType)
	{
		LoadShopData();
		int[] weights = packType == (int)PackOpenWnd.PackType.PackNormal ? new[] { 0, 70, 22, 6, 2 } : new[] { 0, 0, 70, 22, 8 };
		int roll = random.Next(weights.Sum()), rarity = 1;
		while (roll >= weights[rarity])
		{
			roll -= weights[rarity];
			++rarity;
		}
		List<int> cards = cardRarities.Where(x => x.Value == rarity).Select(x => x.Key).ToList();
		return cards[random.Next(cards.Count)];
	}

	// Opens a pack: each card drawn joins the card list, unless the account already has as many of it as a player
	// may keep, and then it turns into fragments. ServerPackOpen (cards in the pack, fragments now, the pack's kind,
	// the cards that turned into fragments), then ServerCardInsert for each new card. The lobby tutorial counts the
	// cards of its first packs (39 after the shop's free pack, TutorialStageShop): until the account has passed the
	// shop's step, its packs bring cards it can still hold.
	private void OpenPack(Connection c, Account a, int packType, int count)
	{
		List<int> toFragments = new List<int>();
		List<Account.Card> added = new List<Account.Card>();
		bool tutorial = a.tutorialStage > (int)TutorialStage.TutorialStageType.None && a.tutorialStage <= (int)TutorialStage.TutorialStageType.Shop;
		for (int i = 0; i < count; ++i)
		{
			int type = DrawCard(packType);
			for (int tries = 0; tutorial && tries < 100 && a.cards.Count(x => x.type == type) >= MaxSameCards; ++tries) type = DrawCard(packType);
			if (a.cards.Count(x => x.type == type) >= MaxSameCards || a.cards.Count >= MaxCards)
			{
				toFragments.Add(type);
				XmlFragment.FragmentValue value = FragmentOf(Rarity(type));
				a.fragment += value == null ? 0 : value.value;
			}
			else
			{
				Account.Card card = new Account.Card { id = nextCardId++, type = type };
				a.cards.Add(card);
				added.Add(card);
			}
		}
		c.Send(Packet(ServerPacketID.ServerPackOpen, count, a.fragment, packType, toFragments.Count, toFragments));
		foreach (Account.Card card in added) c.Send(Packet(ServerPacketID.ServerCardInsert, card.id, card.type));
		foreach (Account.Card card in added.Where(x => Rarity(x.type) == (int)Ability.Rarity.Legend)) NoticeWealth(a, card.type);
		UpdateQuests(c, a);
	}

	// Everyone in the lobby hears of a legendary card drawn or a leader bought.
	private void NoticeWealth(Account a, int type)
	{
		foreach (Connection other in connections.Where(x => x.Account != null && x.Connected))
			other.Send(Packet(ServerPacketID.ServerNoticeWealth, a.name, type));
	}

	// ServerReceipt: 1 (not verified). A receipt is verified with the store, which the server can't reach, so no
	// purchase passes and no gems are added.
	private void OnReceipt(Connection c, SP2Packet p)
	{
		if (c.Account == null) return;
		string token, orderId;
		p.PopString(out token);
		p.PopInt();
		p.PopString(out orderId);
		c.Send(Packet(ServerPacketID.ServerReceipt, 1));
	}

	//***********************************************************
	// Ticket
	//***********************************************************

	public static int DayNumber(DateTime date)
	{
		return date.Year * 10000 + date.Month * 100 + date.Day;
	}

	// The days a ticket has left: its last day counts.
	private static int TicketDaysLeft(DateTime today, DateTime end)
	{
		return Math.Max(0, (end.Date - today.Date).Days + 1);
	}

	// ServerTicket: productId (0: none), its first and last day (yyyyMMdd), the days it has left.
	private void SendTicket(Connection c, Account a)
	{
		int left = a.ticketProductId == 0 ? 0 : TicketDaysLeft(ClockNow, a.ticketEnd);
		if (left == 0) a.ticketProductId = 0;
		if (a.ticketProductId == 0) c.Send(Packet(ServerPacketID.ServerTicket, 0, 0, 0, 0));
		else c.Send(Packet(ServerPacketID.ServerTicket, a.ticketProductId, DayNumber(a.ticketStart), DayNumber(a.ticketEnd), left));
	}

	//***********************************************************
	// Roulette
	//***********************************************************

	private static int[] DateValues(DateTime date)
	{
		return new[] { date.Year, date.Month, date.Day, date.Hour, date.Minute };
	}

	// ServerRoulette: 1, the next time it opens, the field it stops at, what that gives (into the post box) | 2 not
	// open yet.
	private void OnRoulette(Connection c, SP2Packet p)
	{
		Account a = c.Account;
		if (a == null) return;
		DateTime now = ClockNow;
		if (now < a.rouletteOpen)
		{
			c.Send(Packet(ServerPacketID.ServerRoulette, 2));
			return;
		}
		int field = random.Next(rouletteRewards.GetLength(0));
		PresentData.Type type = (PresentData.Type)rouletteRewards[field, 0];
		int quantity = rouletteRewards[field, 1];
		a.rouletteOpen = now.AddHours(RouletteHours);
		GivePresent(c, a, type, 0, quantity, PresentTitleRoulette);
		c.Send(Packet(ServerPacketID.ServerRoulette, 1, DateValues(a.rouletteOpen), 3001 + field, type, quantity));
	}

	//***********************************************************
	// Rotation shop
	//***********************************************************

	// Each day the rotation shop sells three cards, a common, a rare and a heroic one, the same for everyone.
	private void UpdateRotation(Account a)
	{
		int today = DayNumber(ClockNow);
		if (a.rotationDate == today) return;
		LoadShopData();
		System.Random day = new System.Random(today);
		a.rotationDate = today;
		a.rotationPurchases = 0;
		for (int rarity = 1; rarity <= 3; ++rarity)
		{
			List<int> cards = cardRarities.Where(x => x.Value == rarity).Select(x => x.Key).OrderBy(x => x).ToList();
			a.rotationTypes[rarity - 1] = cards[day.Next(cards.Count)];
		}
	}

	// ServerRotationShop: 0 (the lobby data) or 1 (a new day's cards), the day, cards bought, the three cards.
	private void SendRotation(Connection c, Account a, int subType)
	{
		c.Send(Packet(ServerPacketID.ServerRotationShop, subType, a.rotationDate, a.rotationPurchases, a.rotationTypes));
	}

	// ServerRotationShopCardInsert: 5 and (fragments now, the card) | 0 one card a day | 1 too few fragments (and the
	// price) | 2 card list full | 3 as many of that card as a player may keep (and the card) | 4 not sold today.
	private void OnRotationShop(Connection c, SP2Packet p)
	{
		Account a = c.Account;
		if (a == null) return;
		p.PopInt();
		int type = p.PopInt();
		UpdateRotation(a);
		XmlFragment.FragmentValue value = FragmentOf(Rarity(type));
		if (!a.rotationTypes.Contains(type) || value == null) c.Send(Packet(ServerPacketID.ServerRotationShopCardInsert, 4));
		else if (a.rotationPurchases >= 1) c.Send(Packet(ServerPacketID.ServerRotationShopCardInsert, 0));
		else if (a.fragment < value.price) c.Send(Packet(ServerPacketID.ServerRotationShopCardInsert, 1, value.price));
		else if (a.cards.Count >= MaxCards) c.Send(Packet(ServerPacketID.ServerRotationShopCardInsert, 2));
		else if (a.cards.Count(x => x.type == type) >= MaxSameCards) c.Send(Packet(ServerPacketID.ServerRotationShopCardInsert, 3, type));
		else
		{
			a.fragment -= value.price;
			++a.rotationPurchases;
			Account.Card card = new Account.Card { id = nextCardId++, type = type };
			a.cards.Add(card);
			c.Send(Packet(ServerPacketID.ServerRotationShopCardInsert, 5, a.fragment, card.id, card.type));
			UpdateQuests(c, a);
		}
	}
}
