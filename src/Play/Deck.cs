/*
 * Holds up to ten named decks, each a copy of card id/type pairs with its own per-type count, plus
 * one reserve deck used as a staging area. Add validates through DeckData.Set before storing.
 * ReserveMoveAdd replaces any stored deck with the reserve's id by a fresh copy of the reserve,
 * then empties the reserve. Find and GetTypes scan decks in insertion order and return the first
 * match.
 */
using UnityEngine;
using System.Collections.Generic;

public class Deck
{
	public const int Max = 10;
	private List<DeckData> deckDatas = new List<DeckData>();
	private DeckData reserveDeckData = new DeckData();

	public bool Add(int theId, string theName, IList<CardData> theCardDatas)
	{
		if (deckDatas.Count >= Max)
			return false;

		// Deck ids are unique; an existing id makes Add return false.
		DeckData deckData = deckDatas.Find(x => x.Id == theId);
		if (deckData != null)
			return false;

		DeckData newDeckData = new DeckData();
		// Set fills a new DeckData, so a rejected card list never puts a deck into deckDatas.
		if (newDeckData.Set(theId, theName, theCardDatas) == false)
			return false;

		deckDatas.Add(newDeckData);

		return true;
	}

	public IDictionary<int, int> GetTypes(int theId)
	{
		foreach (DeckData deckData in deckDatas) 
		{
			if (deckData.Id != theId)
				continue;

			return deckData.GetTypes();
		}

		return null;
	}

	public IList<DeckData> GetDatas()
	{
		// The list is wrapped read-only, but the DeckData objects inside stay mutable.
		return deckDatas.AsReadOnly();
	}

	/// <summary>
	/// Sorts cards by higher type first, then higher id; e.g. (type 3, id 5) comes before (type 2,
	/// id 9), and (type 3, id 9) before (type 3, id 5).
	/// </summary>
	public static int DescendingSort(CardData s1, CardData s2)
	{
		if (s1.Type > s2.Type)
			return -1;
		
		if (s1.Type < s2.Type)
			return 1;
		
		if (s1.Id > s2.Id)
			return -1;

		if (s1.Id < s2.Id)
			return 1;
		
		return 0;
	}

	public void Remove(int id)
	{
		DeckData deckData = deckDatas.Find(x => x.Id == id);
		if (deckData == null)
			return;

		deckDatas.Remove(deckData);
	}

	public void SetEmptyId(int id)
	{
		DeckData deckData = deckDatas.Find(x => x.Id == DeckData.ReservedId);
		if (deckData == null)
			return;

		deckData.Id = id;
	}

	#region reservedeckdata
	public bool SetReserve(int theId, string theName, List<CardData> theCardDatas)
	{
		return reserveDeckData.Set(theId, theName, theCardDatas);
	}

	public void ReserveMoveAdd()
	{
		// Removing first lets the following Add succeed when a deck with the reserve's id is
		// already stored.
		Remove(reserveDeckData.Id);
		Add(reserveDeckData.Id, reserveDeckData.Name, reserveDeckData.GetDatas());
		// Add copies the reserve's cards, so clearing the reserve afterwards leaves the stored
		// deck intact.
		reserveDeckData.Clear();
	}

	public IList<CardData> GetReserveCardDatas()
	{
		return reserveDeckData.GetDatas();
	}

	public void ClearReserve()
	{
		reserveDeckData.Clear();
	}
	#endregion
	public string Find(int cardId)
	{
		foreach (DeckData deckData in deckDatas) 
		{
			if (deckData.Find(cardId) == false)
				continue;
			return deckData.Name;
		}

		return string.Empty;
	}
}

public class DeckData
{
	public const int Max = 24;
	public const int ReservedId = int.MaxValue;
	public const int SameTypeNumber = 2;
	private int id;
	private string name = string.Empty;
	private List<CardData> cardDatas = new List<CardData>();
	private Dictionary<int, int> types = new Dictionary<int, int>();
	
	public int Id
	{
		set { id = value; }
		get { return id; }
	}
	
	public string Name
	{
		get { return name; }
	}

	public bool Set(int theId, string theName, IList<CardData> theCardDatas)
	{
		if (theId == 0)
			return false;
		
		if (string.IsNullOrEmpty(theName) == true)
			return false;
		
		id = theId;
		name = theName;
		// Clearing first means a repeated Set replaces the deck's contents rather than appending
		// to them.
		cardDatas.Clear();
		types.Clear();

		foreach (CardData cardData in theCardDatas)
		{
			if (cardData.Id == 0)
				return false;
			
			if (cardData.Type == 0)
				return false;
			
			// Each card is copied into a new CardData, so later changes to the caller's cards do
			// not reach this deck.
			cardDatas.Add(new CardData(cardData.Id, cardData.Type));
			AddType(cardData.Type);
		}

		return true;
	}

	void AddType(int theType)
	{
		if (types.ContainsKey(theType) == true)
		{
			types[theType] += 1;
			return;
		}
		
		types.Add(theType, 1);
	}

	public IDictionary<int, int> GetTypes()
	{
		return types;
	}

	public IList<CardData> GetDatas()
	{
		return cardDatas;
	}

	public void Clear()
	{
		id = 0;
		name = string.Empty;
		cardDatas.Clear();
	}

	public bool Find(int cardId)
	{
		CardData cardData = cardDatas.Find(x => x.Id == cardId);
		if (cardData == null)
			return false;

		return true;
	}
}
