/*
 * Sends an attack request holding the attacker's and the target's unit ids, then hands the
 * target's map index to the network delay manager. OnInit looks up both managers; if either is
 * missing, OnDo returns without sending or logging.
 */
using UnityEngine;

// 공격을 보낸다.
public class SendActionAttack : SendAction
{
	// unitId.
	private int unitId;

	// unitIdTarget.
	private int unitIdTarget;

	// NetworkDelayManager.
	private NetworkDelayManager networkDelayManager;

	// UnitManager.
	private UnitManager unitManager;

	// 초기화.
	protected override void OnInit()
	{
		networkDelayManager = MonoSingleton<UtilManager>.Instance.FindComponent<NetworkDelayManager>("NetworkDelayManager");

		if (networkDelayManager == null)
		{
		    MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");

		if (unitManager == null)
		{
		    MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}
	// 설정.
	protected override void SetArguments()
	{
		unitId = (int)GetArgument(0);
		unitIdTarget = (int)GetArgument(1);
	}

	// 수행.
	protected override void OnDo()
	{
		if (networkDelayManager == null || unitManager == null)
			return;

		SP2Packet packet = new SP2Packet(packetId);

		packet.Push(unitId);
		packet.Push(unitIdTarget);

		// The packet goes out before the target lookup, so a target that cannot be found still has
		// its request sent; only the delay step is skipped.
		Send(packet);

		Identifier identifierTarget = unitManager.Id.Find(unitIdTarget);

		if (identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		networkDelayManager.Do(identifierTarget.MapIndex);
	}
}
