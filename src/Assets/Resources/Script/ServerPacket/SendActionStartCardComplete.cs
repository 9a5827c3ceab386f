/*
 * Sends a packet with this action's packetId and no payload; this action takes no arguments.
 */
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionStartCardComplete].
/// </summary>
public class SendActionStartCardComplete : SendAction
{
	public SendActionStartCardComplete()
	{

	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		
	}
	// 준비.
	protected override void OnDo()
	{
		SP2Packet packet = new SP2Packet(packetId);
		Send(packet);
	}
}
