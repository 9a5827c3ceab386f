/*
 * Reads the current attack, health and move of one unit from UnitManager and sends them together
 * with the unit id and the converted map index.
 */
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionSyncUnit].
/// (2018.06.28) - 지정한 유닛의 능력치 동기화.
/// </summary>
public class SendActionSyncUnit : SendAction
{
	private UnitManager unitManager = null;
	private int unitId = 0;
	private int mapIndex = 0;

	public SendActionSyncUnit()
	{

	}
	// 초기화.
	protected override void OnInit()
	{
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		unitId = (int)GetArgument(0);
		mapIndex = (int)GetArgument(1);
	}
	// 준비.
	protected override void OnDo()
	{
		if (unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }
		//----
		Ability ability = unitManager.FindAbility(unitId);
		// An unknown unit id logs code 2 and sends nothing.
		if (ability == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
		//----
		SP2Packet packet = new SP2Packet(packetId);
		packet.Push(unitId);
		packet.Push(ability.CurrentAttack);
		packet.Push(ability.CurrentHealth);
		packet.Push(ability.CurrentMove);
		// Only the map index is converted by RealMapIndex; the payload order is id, attack,
		// health, move, then index.
		packet.Push(MonoSingleton<MapIndexChanger>.Instance.RealMapIndex(mapIndex));
		Send(packet);
	}
}
