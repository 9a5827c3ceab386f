/*
 * Keeps the field items it creates, keyed by the neutral id that Create takes from
 * IdentifierManager. Create loads the item's object, fills its Identifier, calls Item.Init with
 * the owner and registers it. The finders walk the table and skip entries whose item is null or
 * not live. FixedUpdate collects ids whose item is null or whose IsLive is false and removes them,
 * calling Item.Clear before destroying the object. Clear does the same for every entry.
 */
using UnityEngine;
using System.Collections.Generic;

//***********************************************************
// ItemManager
// 필드의 아이템을 만들고 (아이템 뷰 e/<종류>, 뷰에 Item 이 붙어 있다), 찾고, 턴을 넘기고, 끝난 아이템을 지운다.
// 아이템 아이디는 IdentifierManager 의 중립 아이디.
//***********************************************************
public class ItemManager : MonoBehaviour
{
	//***********************************************************
	// Fields
	//***********************************************************

	private IdentifierManager identifierManager = null;

	/// <summary>
	/// Keyed by identifier id. A key can still map to a dead or destroyed item until the next
	/// FixedUpdate removes it.
	/// </summary>
	private Dictionary<int, Item> items = new Dictionary<int, Item>();
	/// <summary>
	/// Scratch list of ids to remove, so the dictionary is never changed while it is being
	/// enumerated.
	/// </summary>
	private List<int> removes = new List<int>();

	//***********************************************************
	// Functions
	//***********************************************************

	public void Init()
	{
		identifierManager = MonoSingleton<UtilManager>.Instance.FindComponent<IdentifierManager>("IdentifierManager");
		if (identifierManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		// Init also discards any items still registered from before.
		Clear();
	}

	// ownerId: 아이템을 만든 유닛 아이디 (없으면 -1)
	public Item Create(Identifier.Type type, int mapIndex, Identifier.Team team = Identifier.Team.None, int ownerId = -1)
	{
		if (identifierManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return null; }

		GameObject theGameObject = identifierManager.Load(type, true);
		if (theGameObject == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return null; }

		Identifier identifier = theGameObject.GetComponent<Identifier>();
		Item item = theGameObject.GetComponent<Item>();
		if (identifier == null || item == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(type.ToString());
			Destroy(theGameObject);
			return null;
		}

		// The Identifier's id, tile and team are all set before item.Init runs.
		identifier.Init();
		identifier.Id = identifierManager.GetNextNeutralityId();
		identifier.MapIndex = mapIndex;
		identifier.TheTeam = team;

		theGameObject.transform.parent = transform;
		theGameObject.transform.position = MapManager.GetPosition(mapIndex);

		item.Init(ownerId);

		// Dictionary.Add throws on a duplicate key, so GetNextNeutralityId must never return an id
		// that is still in the table.
		items.Add(identifier.Id, item);

		return item;
	}

	// 타일의 (끝나지 않은) 아이템
	public Identifier FindIdentifier(int mapIndex)
	{
		// Returns the first live item on the tile in dictionary order. Dead items waiting for
		// removal are ignored.
		foreach (KeyValuePair<int, Item> pair in items)
		{
			Item item = pair.Value;
			if (item == null) { continue; }
			if (item.IsLive() == false) { continue; }

			Identifier identifier = item.GetComponent<Identifier>();
			if (identifier == null) { continue; }
			if (identifier.MapIndex != mapIndex) { continue; }

			return identifier;
		}

		return null;
	}

	public Identifier FindIdentifierById(int id)
	{
		Item item = FindItemById(id);
		if (item == null) { return null; }

		return item.GetComponent<Identifier>();
	}

	/// <summary>
	/// Also returns items that are no longer live, as long as FixedUpdate has not removed them yet.
	/// </summary>
	public Item FindItemById(int id)
	{
		if (items.ContainsKey(id) == false) { return null; }

		return items[id];
	}

	/// <summary>
	/// Hands out an enumerator over the live table. Creating or removing items while it is in use
	/// makes its next MoveNext throw.
	/// </summary>
	public Dictionary<int, Item>.Enumerator GetItems()
	{
		return items.GetEnumerator();
	}

	public void ActionTurn()
	{
		// Iterates a snapshot of the values, so an item may create or remove items during its turn
		// without breaking the loop.
		foreach (Item item in new List<Item>(items.Values))
		{
			if (item == null) { continue; }
			if (item.IsLive() == false) { continue; }

			item.ActionTurn();
		}
	}

	// 끝난 아이템을 지운다.
	void FixedUpdate()
	{
		removes.Clear();
		foreach (KeyValuePair<int, Item> pair in items)
		{
			// Null entries are removed along with dead ones; in Unity a destroyed object compares
			// equal to null.
			if (pair.Value != null && pair.Value.IsLive() == true) { continue; }

			removes.Add(pair.Key);
		}

		foreach (int id in removes)
		{
			Remove(id);
		}
	}

	private void Remove(int id)
	{
		Item item = items[id];
		items.Remove(id);

		if (item == null) { return; }

		item.Clear();
		Destroy(item.gameObject);
	}

	public void Clear()
	{
		// Copies all keys first, because Remove changes the dictionary.
		removes.Clear();
		removes.AddRange(items.Keys);

		foreach (int id in removes)
		{
			Remove(id);
		}
	}
}
