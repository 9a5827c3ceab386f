using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionSelect].
/// </summary>
public class SendActionSelect : SendAction
{
	public SendActionSelect()
	{

	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		
	}
	// 준비.
	protected override void OnDo()
	{
		// This is an empty request: the packet carries only its id.
		SP2Packet packet = new SP2Packet(packetId);
		Send(packet);
	}
}
