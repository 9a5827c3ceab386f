/*
 * Records a transformed unit. Init looks up the UnitChangeManager once. Do reads a single unit id
 * and adds it to that manager without checking that the unit exists on the client.
 */
using UnityEngine;

public class ReceiveActionUnitChange : ReceiveAction {
	private UnitChangeManager unitChangeManager;

	//-------------------------------------------------------------------------------------------------------

	public ReceiveActionUnitChange() { }

	//-------------------------------------------------------------------------------------------------------

	public override void Init()
	{
		this.unitChangeManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitChangeManager>("UnitChangeManager");
		if (this.unitChangeManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}

	//-------------------------------------------------------------------------------------------------------

	// 변신한 유닛 아이디
	public override void Do(SP2Packet respond)
	{
		if (this.unitChangeManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		int id = respond.PopInt();

		this.unitChangeManager.Add(id);
	}
}
