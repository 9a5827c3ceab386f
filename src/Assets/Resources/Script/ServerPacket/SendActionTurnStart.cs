using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionTurnStart].
/// </summary>
public class SendActionTurnStart : SendAction
{
	public SendActionTurnStart()
	{
		
	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		
	}
	// 준비.
	protected override void OnDo()
	{
		// This is an empty request with only the packet id.
		SP2Packet packet = new SP2Packet(packetId);
		Send(packet);
	}
}
