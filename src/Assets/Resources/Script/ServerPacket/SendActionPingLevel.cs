/*
 * Sends a packet with this action's packetId whose only payload is the float latency taken from
 * argument 0.
 */
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionPingLevel].
/// </summary>
public class SendActionPingLevel : SendAction
{
	private float latency = 0f;

	public SendActionPingLevel()
	{

	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		latency = (float)GetArgument(0);
	}
	// 준비.
	protected override void OnDo()
	{
		SP2Packet packet = new SP2Packet(packetId);
		packet.Push(latency);
		Send(packet);
	}
}
