/*
 * Queues a revived unit with UnitSafeCreateManager. Do reads id, account, type, map index, health
 * and attack, converts the map index through MapIndexChanger and passes everything to the manager.
 */
using UnityEngine;

public class ReceiveActionUnitRevival : ReceiveAction {
	private UnitSafeCreateManager unitSafeCreateManager;

	//-------------------------------------------------------------------------------------------------------

	public ReceiveActionUnitRevival() { }

	//-------------------------------------------------------------------------------------------------------

	public override void Init()
	{
		this.unitSafeCreateManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitSafeCreateManager>("UnitSafeCreateManager");
		if (this.unitSafeCreateManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}

	//-------------------------------------------------------------------------------------------------------

	// 부활한 유닛 : 아이디, 계정, 종류, 맵 인덱스, 체력, 공격력
	// 부활 연출이 유닛을 필드에 올리지 못하면 UnitSafeCreateManager가 대신 만든다.
	public override void Do(SP2Packet respond)
	{
		if (this.unitSafeCreateManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		int id = respond.PopInt();
		int account = respond.PopInt();
		// The type stays a raw int here and is passed on without a cast to Identifier.Type.
		int type = respond.PopInt();
		int mapIndex = MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(respond.PopInt());
		int health = respond.PopInt();
		int attack = respond.PopInt();

		// Health comes before attack both in the message and in the Add call.
		this.unitSafeCreateManager.Add(id, account, type, mapIndex, health, attack);
	}
}
