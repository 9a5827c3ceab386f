// Stand-in for the game server: the collection's answers (decks, the active deck, selling a card, the leader) and the
// card levels in the lobby data. Each answer is what the client's receive action reads, in its order.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public partial class Server
{
	partial void AddCollectionHandlers()
	{
		handlers[ClientPacketID.ClientDeckMake] = OnDeckMake;
		handlers[ClientPacketID.ClientDeckUpdate] = OnDeckUpdate;
		handlers[ClientPacketID.ClientDeckDelete] = OnDeckDelete;
		handlers[ClientPacketID.ClientSelectDeckId] = OnSelectDeckId;
		handlers[ClientPacketID.ClientCardDelete] = OnCardDelete;
		handlers[ClientPacketID.ClientSelectLeaderId] = OnSelectLeaderId;
	}

	partial void SendCollectionData(Connection c, Account a)
	{
		c.Send(Packet(ServerPacketID.ServerEntityLevel, a.entityLevels.Count,
			a.entityLevels.Select(l => new[] { l.id, l.type, l.level, l.exp })));
	}

	// The deck's cards as the client sends them: 24 (id, type), each an owned card of that type, none twice, and at
	// most two of a type (DeckData's rules); null if they are not.
	private static List<Account.Card> PopDeckCards(SP2Packet p, Account a)
	{
		List<Account.Card> cards = new List<Account.Card>();
		for (int i = 0; i < DeckData.Max; ++i)
		{
			int id = p.PopInt(), type = p.PopInt();
			Account.Card card = a.cards.Find(x => x.id == id && x.type == type);
			if (card == null || cards.Contains(card)) return null;
			cards.Add(card);
		}
		if (cards.GroupBy(card => card.type).Any(g => g.Count() > DeckData.SameTypeNumber)) return null;
		return cards;
	}

	// ServerDeckMake: Succeed, the new deck's id | ErrorCard | ErrorMaxDeck.
	private void OnDeckMake(Connection c, SP2Packet p)
	{
		Account a = c.Account;
		if (a == null) return;
		string name;
		p.PopString(out name);
		List<Account.Card> cards = PopDeckCards(p, a);
		if (cards == null)
		{
			c.Send(Packet(ServerPacketID.ServerDeckMake, ReceiveActionDeckMake.SubType.ErrorCard));
			return;
		}
		if (a.decks.Count >= Deck.Max)
		{
			c.Send(Packet(ServerPacketID.ServerDeckMake, ReceiveActionDeckMake.SubType.ErrorMaxDeck));
			return;
		}
		Account.Deck deck = new Account.Deck { id = a.decks.Count == 0 ? 1 : a.decks.Max(d => d.id) + 1, name = name, cards = cards };
		a.decks.Add(deck);
		c.Send(Packet(ServerPacketID.ServerDeckMake, ReceiveActionDeckMake.SubType.Succeed, deck.id));
	}

	// ServerDeckUpdate: Succeed | ErrorCard | ErrorDeckId | ErrorEqual (nothing changed).
	private void OnDeckUpdate(Connection c, SP2Packet p)
	{
		Account a = c.Account;
		if (a == null) return;
		int deckId = p.PopInt();
		string name;
		p.PopString(out name);
		List<Account.Card> cards = PopDeckCards(p, a);
		Account.Deck deck = a.decks.Find(d => d.id == deckId);
		ReceiveActionDeckUpdate.SubType result = ReceiveActionDeckUpdate.SubType.Succeed;
		if (deck == null) result = ReceiveActionDeckUpdate.SubType.ErrorDeckId;
		else if (cards == null) result = ReceiveActionDeckUpdate.SubType.ErrorCard;
		else if (deck.name == name && deck.cards.OrderBy(x => x.id).SequenceEqual(cards.OrderBy(x => x.id)))
			result = ReceiveActionDeckUpdate.SubType.ErrorEqual;
		else
		{
			deck.name = name;
			deck.cards = cards;
		}
		c.Send(Packet(ServerPacketID.ServerDeckUpdate, result));
	}

	// ServerDeckDelete: Succeed, the deck's id | ErrorDeckId. The client then chooses another active deck if needed.
	private void OnDeckDelete(Connection c, SP2Packet p)
	{
		Account a = c.Account;
		if (a == null) return;
		int deckId = p.PopInt();
		Account.Deck deck = a.decks.Find(d => d.id == deckId);
		if (deck == null)
		{
			c.Send(Packet(ServerPacketID.ServerDeckDelete, ReceiveActionDeckDelete.SubType.ErrorDeckId));
			return;
		}
		a.decks.Remove(deck);
		if (a.selectDeckId == deckId) a.selectDeckId = 0;
		c.Send(Packet(ServerPacketID.ServerDeckDelete, ReceiveActionDeckDelete.SubType.Succeed, deckId));
	}

	// ServerSelectDeckId: 0, the deck's id | 1 (no such deck).
	private void OnSelectDeckId(Connection c, SP2Packet p)
	{
		Account a = c.Account;
		if (a == null) return;
		int deckId = p.PopInt();
		if (!a.decks.Any(d => d.id == deckId))
		{
			c.Send(Packet(ServerPacketID.ServerSelectDeckId, 1));
			return;
		}
		a.selectDeckId = deckId;
		c.Send(Packet(ServerPacketID.ServerSelectDeckId, 0, deckId));
	}

	// ServerCardDelete: Succeed, the card's id, the gold gained | ErrorCardId (not owned, or in a deck). A card sells
	// for the value that the game's fragment table (x/xfragment) gives the card's rarity (its x/e entity data).
	private void OnCardDelete(Connection c, SP2Packet p)
	{
		Account a = c.Account;
		if (a == null) return;
		int cardId = p.PopInt();
		Account.Card card = a.cards.Find(x => x.id == cardId);
		if (card == null || a.decks.Any(d => d.cards.Contains(card)))
		{
			c.Send(Packet(ServerPacketID.ServerCardDelete, ReceiveActionCardDelete.SubType.ErrorCardId));
			return;
		}
		int gold = SaleGold(card.type);
		a.cards.Remove(card);
		a.gold += gold;
		c.Send(Packet(ServerPacketID.ServerCardDelete, ReceiveActionCardDelete.SubType.Succeed, cardId, gold));
	}

	private static T ReadAsset<T>(params string[] path)
	{
		string file = Path.Combine(Application.dataPath, Path.Combine(path));
		if (!File.Exists(file)) return default(T);
		using (FileStream stream = File.OpenRead(file))
			return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
	}

	private static int SaleGold(int type)
	{
		XmlEntity entity = ReadAsset<XmlEntity>("x", "e", "x" + ((Identifier.Type)type).ToString().ToLower() + ".jb");
		XmlFragment fragment = ReadAsset<XmlFragment>("x", "xfragment.jb");
		if (entity == null || fragment == null) return 0;
		XmlFragment.FragmentValue value = fragment.fragmentValues.Find(v => v.rarity == entity.rarity);
		return value == null ? 0 : value.value;
	}

	// ServerSelectLeaderId: 0, the leader's id | 1 (not an owned leader).
	private void OnSelectLeaderId(Connection c, SP2Packet p)
	{
		Account a = c.Account;
		if (a == null) return;
		int leaderId = p.PopInt();
		if (!a.leaders.Any(l => l.id == leaderId))
		{
			c.Send(Packet(ServerPacketID.ServerSelectLeaderId, ReceiveActionSelectLeaderId.SubType.Error));
			return;
		}
		a.selectLeaderId = leaderId;
		c.Send(Packet(ServerPacketID.ServerSelectLeaderId, ReceiveActionSelectLeaderId.SubType.Succeed, leaderId));
	}
}
