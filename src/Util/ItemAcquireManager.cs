/*
 * Tracks pending item acquisitions by item map index and expires each one 10 seconds after it was
 * added. FixedUpdate checks every entry and collects the expired keys in removes. It deletes them
 * only after the loop, because a dictionary cannot be changed while it is being enumerated. When
 * an expired entry's type is AcquireTypeSuccess, the item at that index is told to ClearLive. Add
 * rejects duplicate keys, and Remove logs when the key is absent.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemAcquireManager : MonoBehaviour
{
	//***********************************************************
	// Constants
	//***********************************************************

	private const float Length = 10.0f;
	
	//***********************************************************
	// Enums
	//***********************************************************
	
	public enum AcquireType
	{
		/// <summary>
		/// The implicit values are 0, 1 and 2; ProcessTime only acts further on AcquireTypeSuccess.
		/// </summary>
		AcquireTypeFail,
		AcquireTypeSuccess,
		AcquireTypeSuccessNotRemove
	}
	
	//***********************************************************
	// class
	//***********************************************************

	private class Info
	{
		//***********************************************************
		// member variable
		//***********************************************************
		// Time
		private float lapse = 0f;

		// int
		private int itemMapIndex = -1;
		/// <summary>
		/// Stored as an int and compared against the enum cast to int.
		/// </summary>
		private int itemAcquireTypp = -1;

		//***********************************************************
		// properties
		//***********************************************************
		
		public int ItemMapIndex { get { return itemMapIndex; } }
		public int ItemAcquireTypp { get { return itemAcquireTypp; } }
		public float Lapse { get { return lapse; } set { lapse = value; } }

		//***********************************************************
		// Functions
		//***********************************************************

		public Info (int theItemMapIndex, int theItemAcquireType)
		{
			// init parameters
			itemMapIndex = theItemMapIndex;
			// The timestamp taken just below starts the 10-second window.
			itemAcquireTypp = theItemAcquireType;
			// time setting
			lapse = Time.time;
		}
	}

	//***********************************************************
	// Fields
	//***********************************************************

	private ItemManager itemManager = null;

	/// <summary>
	/// Keyed by the same item map index that each Info also stores.
	/// </summary>
	private Dictionary<int, Info> infos = new Dictionary<int, Info>();
	/// <summary>
	/// Reused buffer of expired keys, cleared at the start of every FixedUpdate.
	/// </summary>
	private List<int> removes = new List<int>();

	//***********************************************************
	// Functions
	//***********************************************************

	public void Init ()
	{
		// ItemManager
		itemManager = UtilManager.Instance.FindComponent<ItemManager>("ItemManager");
		// On failure the method returns before clearing infos, and FixedUpdate then does nothing.
		if(itemManager == null) { CLog.Instance.ErrorLog(); return; }

		// init list
		infos.Clear();
	}
	
	public void Add (int theItemMapIndex, int theAcquireType)
	{
		// A duplicate is logged, and the existing entry keeps its original timer.
		if(infos.ContainsKey(theItemMapIndex) == true) { CLog.Instance.ErrorLog(1); return; }

		infos.Add(theItemMapIndex, new Info(theItemMapIndex, theAcquireType));
	}
	
	public bool Have (int theItemMapIndex)
	{
		return infos.ContainsKey(theItemMapIndex);
	}

	public void Remove (int theItemMapIndex)
	{
		if(infos.ContainsKey(theItemMapIndex) == false) { CLog.Instance.ErrorLog(); return; }

		infos.Remove(theItemMapIndex);
	}
	
	void FixedUpdate ()
	{
		// Both guards return before removes is cleared or any entry is checked.
		if(infos.Count == 0) { return; }
		if(itemManager == null) { return; }

		removes.Clear();
		foreach(KeyValuePair<int, Info> info in infos)
		{
			ProcessTime(info.Key, info.Value);
		}

		// Removal runs after enumeration; each key is known to exist, so Remove does not log here.
		if(removes.Count == 0) { return; }
		foreach(int id in removes)
		{
			Remove(id);
		}
	}

	private void ProcessTime (int theId, Info theInfo)
	{
		// Example: an entry added at t=3.0 expires on the first FixedUpdate at or after t=13.0.
		if(Time.time - theInfo.Lapse < Length) { return; }

		// Remove
		removes.Add(theId);

		// checking type
		if(theInfo.ItemAcquireTypp != (int)AcquireType.AcquireTypeSuccess) { return; }

		// Refer
		Identifier theItem = itemManager.FindIdentifier(theInfo.ItemMapIndex);
		// If the item is gone, the entry is only dropped from tracking.
		if(theItem == null) { return; }

		// Wait
		CLog.Instance.ErrorLog(theId.ToString());

		// ClearLive
		Item item = theItem.GetComponent<Item>();
		if(item == null) { CLog.Instance.ErrorLog(); return; }
		// Runs only for expired AcquireTypeSuccess entries whose item still has an Item component.
		item.ClearLive();
	}
}
