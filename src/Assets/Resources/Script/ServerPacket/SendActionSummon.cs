/*
 * Sends a unit id and the converted map index, then starts NetworkDelayManager with the local,
 * unconverted index.
 */
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionSummon].
/// </summary>
public class SendActionSummon : SendAction
{
	private int unitId = 0;
	private int mapIndex = 0;
	private NetworkDelayManager networkDelayManager = null;

	public SendActionSummon()
	{

	}
	// 초기화.
	protected override void OnInit()
	{
		networkDelayManager = MonoSingleton<UtilManager>.Instance.FindComponent<NetworkDelayManager>("NetworkDelayManager");
		if (networkDelayManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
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
		// Without a NetworkDelayManager, no packet is sent at all.
		if (networkDelayManager == null) { return; }
		//----
		SP2Packet packet = new SP2Packet(packetId);
		packet.Push(unitId);
		// Only the packet receives the index passed through MapIndexChanger.RealMapIndex;
		// networkDelayManager.Do keeps the local index.
		packet.Push(MonoSingleton<MapIndexChanger>.Instance.RealMapIndex(mapIndex));
		Send(packet);
		//----
		networkDelayManager.Do(mapIndex);
	}
}
