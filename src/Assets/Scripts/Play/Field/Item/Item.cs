/*
 * Base class for items placed on a tile. Init fetches the managers, runs the subclass SetType,
 * loads the XML row named after the type, sets live from that row and then calls OnInit.
 * OnTriggerEnter queues each unit that enters. On every FixedUpdate while live is nonzero,
 * CheckAcquire tries the queued units that stand on the item's tile, and Acquire hands the chosen
 * unit to the subclass OnAcquire, playing the pickup sound on success.
 */
using UnityEngine;
using System.Collections.Generic;

//***********************************************************
// Item
// 타일에 놓이는 아이템. 아이템 뷰(e/<종류>)에 붙어 있고 ItemManager.Create 가 Init 한다.
// 유닛이 트리거에 들어오면 (triggerInfos) 획득을 확인하고 (CheckAcquire),
// 서버가 알려준 획득 (ItemAcquireManager) 이 있으면 OnAcquire 가 효과를 낸다.
// live 가 0 이 되면 ItemManager 가 Clear 하고 지운다.
//***********************************************************
public abstract class Item : MonoBehaviour
{
	//***********************************************************
	// Fields
	//***********************************************************

	protected Identifier identifier = null;				// 아이템
	protected Identifier identifierReceiver = null;		// 획득한 유닛
	protected ItemAcquireManager itemAcquireManager = null;

	/// <summary>
	/// Zero means finished: IsLive is false and FixedUpdate does nothing. Positive values drop by
	/// one per ActionTurn until they reach zero.
	/// </summary>
	protected int live = 0;			// 남은 턴 (음수이면 끝나지 않는다)
	protected int ownerId = -1;		// 아이템을 만든 유닛 아이디

	protected List<ItemTriggerInfo> triggerInfos = new List<ItemTriggerInfo>();

	private XmlItem xml = null;
	private SendActionManager sendActionManager = null;

	//***********************************************************
	// Properties
	//***********************************************************

	public int Live { get { return live; } set { live = value; } }
	public int OwnerId { get { return ownerId; } }

	public int Illustration
	{
		get
		{
			if (xml == null) { return 0; }
			return xml.illustration;
		}
	}

	public string IllustrationSpriteName
	{
		get
		{
			if (xml == null) { return string.Empty; }
			return xml.illustrationSpriteName;
		}
	}

	//***********************************************************
	// Abstract / Virtual
	//***********************************************************

	protected abstract void SetType();

	protected virtual void OnInit(int theOwnerId) { }
	protected virtual void OnUpdate() { }

	// 획득했을 때. 효과를 냈으면 true.
	protected virtual bool OnAcquire() { return false; }

	public virtual string GetExplanation() { return string.Empty; }

	// 턴이 지날 때 (ItemManager.ActionTurn)
	public virtual void ActionTurn()
	{
		if (live > 0) { live--; }
	}

	// ItemManager 가 지우기 전에 부른다.
	public virtual void Clear() { }

	public virtual bool IsMoveItem() { return false; }

	// 트리거에 들어온 유닛 중 획득할 유닛을 찾는다.
	protected virtual void CheckAcquire()
	{
		// At most one entry is removed per call, and the loop breaks right after, so the foreach
		// never continues over the changed list. A finished entry is dropped and ends the scan for
		// this tick, even if later units could acquire.
		foreach (ItemTriggerInfo theTriggerInfo in triggerInfos)
		{
			if (theTriggerInfo.IsDone() == true)
			{
				triggerInfos.Remove(theTriggerInfo);
				break;
			}

			if (IsRightAcquire(theTriggerInfo.TheIdentifier) == false)
			{
				continue;
			}

			// A unit on the tile whose acquire fails stays queued and is retried on the next
			// FixedUpdate.
			if (Acquire(theTriggerInfo.TheIdentifier) == false)
			{
				continue;
			}

			triggerInfos.Remove(theTriggerInfo);
			break;
		}
	}

	//***********************************************************
	// Functions
	//***********************************************************

	public void Init(int theOwnerId)
	{
		identifier = GetComponent<Identifier>();
		// Each failed lookup returns early, leaving the type, XML, owner and OnInit unset.
		if (identifier == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		itemAcquireManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemAcquireManager>("ItemAcquireManager");
		if (itemAcquireManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
		if (sendActionManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

		XmlItemManager xmlItemManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlItemManager>("XmlItemManager");
		if (xmlItemManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }

		// SetType must run before the XML lookup, because the row is found by identifier.TheType.
		SetType();

		xml = xmlItemManager.Load(identifier.TheType.ToString());
		// Without an XML row live stays 0, so IsLive is false and the item never runs CheckAcquire
		// or OnUpdate.
		if (xml != null) { live = xml.live; }

		ownerId = theOwnerId;

		OnInit(theOwnerId);
	}

	void FixedUpdate()
	{
		if (IsLive() == false) { return; }

		CheckAcquire();
		OnUpdate();
	}

	void OnTriggerEnter(Collider other)
	{
		if (other == null) { return; }

		Identifier theIdentifier = other.GetComponent<Identifier>();
		if (theIdentifier == null) { return; }
		if (theIdentifier.TheKind != Identifier.Kind.Unit) { return; }

		// Only units are queued, each stamped with its entry time; the same unit entering twice
		// gets two entries.
		triggerInfos.Add(new ItemTriggerInfo(theIdentifier, Time.time));
	}

	// 이 아이템 타일에 도착한 유닛인가?
	protected bool IsRightAcquire(Identifier theIdentifier)
	{
		if (theIdentifier == null || identifier == null) { return false; }
		if (theIdentifier.TheState != Identifier.State.Field) { return false; }
		if (theIdentifier.MapIndex != identifier.MapIndex) { return false; }
		return true;
	}

	public bool Acquire(Identifier theIdentifier)
	{
		// This is set before OnAcquire because subclasses read the receiver from this field.
		identifierReceiver = theIdentifier;

		if (OnAcquire() == false) { return false; }

		if (xml != null)
		{
			MonoSingleton<SoundManager>.Instance.Play((Sound.Type)xml.soundAquireItem, 0);
		}

		return true;
	}

	public int GetLive()
	{
		return live;
	}

	public bool IsLive()
	{
		return live != 0;
	}

	public void ClearLive()
	{
		live = 0;
	}

	// 끝나지 않는 아이템은 남은 턴을 보이지 않는다.
	public bool IsHideUI()
	{
		return live < 0;
	}

	protected int GetValue(int index)
	{
		// Missing or out-of-range data logs the index and yields 0, so any effect built on it
		// becomes zero.
		if (xml == null || index < 0 || index >= xml.values.Count)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(index);
			return 0;
		}
		return xml.values[index];
	}

	protected XmlItem GetXml()
	{
		return xml;
	}

	// 유닛을 서버와 맞춘다.
	protected void SendSyncUnit(Identifier theIdentifier)
	{
		if (sendActionManager == null || theIdentifier == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		// Sends the unit's id and then its map index with ClientSyncUnit.
		sendActionManager.AddArgument(theIdentifier.Id);
		sendActionManager.AddArgument(theIdentifier.MapIndex);
		sendActionManager.Do(ClientPacketID.ClientSyncUnit);
	}
}
