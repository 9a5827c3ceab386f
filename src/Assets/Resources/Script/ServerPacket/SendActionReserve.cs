/*
 * Sends the room id taken from argument 0, refusing the value 0.
 */
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionReserve].
/// (2018.07.09) - 방 예약 요청.
/// </summary>
public class SendActionReserve : SendAction
{
	private int roomId = 0;

	public SendActionReserve()
	{

	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		roomId = (int)GetArgument(0);
	}
	// 준비.
	protected override void OnDo()
	{
		// Only 0 is rejected here; negative ids are still sent.
		if (roomId == 0) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
		//----
		SP2Packet packet = new SP2Packet(packetId);
		packet.Push(roomId);
		Send(packet);
	}
}
