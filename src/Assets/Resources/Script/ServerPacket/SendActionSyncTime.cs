/*
 * Sends the int sendIndex, taken from argument 0, as the only payload.
 */
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionSyncTime].
/// </summary>
public class SendActionSyncTime : SendAction
{
	private int sendIndex = 0;

	public SendActionSyncTime()
	{

	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		sendIndex = (int)GetArgument(0);
	}
	// 준비.
	protected override void OnDo()
	{
		SP2Packet packet = new SP2Packet(packetId);
		packet.Push(sendIndex);
		Send(packet);
	}
}
