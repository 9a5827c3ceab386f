/*
 * Records a unit death from the server. Do reads the unit id, a map index and an item type, then
 * finds the unit in UnitManager. It stores the item data on that unit's DieAction and queues the
 * death in UnitDieManager.
 */
using System.Net.Sockets;
using UnityEngine;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class ReceiveActionDie : ReceiveAction {
	private UnitManager			unitManager;
	private UnitDieManager		unitDieManager;

	public ReceiveActionDie() {}

	public override void Init() {
		unitManager			= MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		unitDieManager		= MonoSingleton<UtilManager>.Instance.FindComponent<UnitDieManager>("UnitDieManager");
		if (unitDieManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	public override void Do(SP2Packet respond) {
		if (unitManager == null || unitDieManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		int identifierID	= respond.PopInt();
		// The raw index goes through MapIndexChanger.FakeMapIndex, and only the converted value is
		// used, both on the DieAction and in UnitDieManager.
		int mapIndex		= MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(respond.PopInt());
		int itemType		= respond.PopInt();

		Identifier identifier = unitManager.Id.Find(identifierID);
		// All three fields are read before this check, so an unknown unit is dropped without
		// touching either manager.
		if (identifier == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		// SetItemInfo runs before Add. If the unit has no DieAction, only log 3 is written and Add
		// still runs.
		SetItemInfo(identifier, itemType, mapIndex);

		unitDieManager.Add (identifierID, itemType, mapIndex);
	}

	/// <summary>
	/// The converted map index arrives here as itemInfo.
	/// </summary>
	private void SetItemInfo(Identifier identifier, int itemType, int itemInfo) {
		DieAction dieAction		= identifier.GetComponent<DieAction>();

		if (dieAction == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		dieAction.SetItemInfo(itemType, itemInfo);
	}
}
