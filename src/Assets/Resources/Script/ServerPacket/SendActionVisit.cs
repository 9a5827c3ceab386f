using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionVisit].
/// </summary>
public class SendActionVisit : SendAction
{
	public SendActionVisit()
	{
		
	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		
	}
	// 준비.
	protected override void OnDo()
	{
		// This is an empty request; only the packet id is sent.
		SP2Packet packet = new SP2Packet(packetId);
		Send(packet);
	}
}
