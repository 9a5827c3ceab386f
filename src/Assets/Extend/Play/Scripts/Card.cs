/*
 * Keeps a player's card collection as a list of id/type pairs plus a per-type count map that Add
 * and Remove keep in step. Add rejects a full list, a zero id or type and a repeated id, then
 * reports collection-size progress to Social and bumps the type count; Remove finds the card by id
 * and lowers or drops its type entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class Card
{
	public const int Max = 300;
	private List<CardData> datas = new List<CardData>();
	/// <summary>
	/// Counts cards per type; a key exists only while at least one card of that type is held,
	/// because RemoveType deletes the key instead of storing zero.
	/// </summary>
	private Dictionary<int, int> types = new Dictionary<int, int>();
	
	public bool Add(int theId, int theType)
	{
		if (datas.Count >= Max)
			return false;
		
		if (theId == 0)
			return false;
		
		if (theType == 0)
			return false;
		
		// Ids are unique: adding an id already in the list returns false and changes nothing.
		CardData cardData = datas.Find(x => x.Id == theId);
		if (cardData != null)
			return false;
		
		datas.Add(new CardData(theId, theType));
		// Runs after the card is stored so the count includes it; e.g. the 30th card makes Count
		// 30 and triggers the first report.
		SetGoogleAchievement();
		AddType(theType);
		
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
	
	void SetGoogleAchievement()
	{
		// The thresholds are checked independently, so once 60 or more cards are held both the 30
		// and 60 reports are sent again on every successful Add.
		if (datas.Count >= 30)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_30_CARDS", 100.0f, success => {});	
		}
		
		if (datas.Count >= 60)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_60_CARDS", 100.0f, success => {});
		}
		
		if (datas.Count >= 90)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_90_CARDS", 100.0f, success => {});
		}

		if (datas.Count >= 120)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_120_CARDS", 100.0f, success => {});
		}
	}

	/// <summary>
	/// Returns the live map, not a copy.
	/// </summary>
	public IDictionary<int, int> GetTypes()
	{
		return types;
	}
	
	public IList<CardData> GetDatas()
	{
		return datas;
	}
	
	public void Remove(int id)
	{
		CardData cardData = datas.Find(x => x.Id == id);
		if (cardData == null)
			return;
		
		// The type count is lowered before the card leaves the list; a count of 1 removes the type
		// key entirely.
		RemoveType(cardData.Type);
		datas.Remove(cardData);
	}
	
	void RemoveType(int theType)
	{
		if (types.ContainsKey(theType) == false)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		if (types[theType] > 1)
		{
			types[theType] -= 1;
		}
		else
		{
			types.Remove(theType);
		}
	}
}

public class CardData
{
	public const int EmptyId = int.MaxValue;
	int id;
	int type;
	
	public CardData()
	{
	}
	
	public CardData(int theId, int theType)
	{
		id = theId;
		type = theType;
	}
	
	public int Id
	{
		set { id = value; }
		get { return id; }
	}
	
	public int Type
	{
		set { type = value; }
		get { return type; }
	}
}
