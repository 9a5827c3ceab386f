/*
 * Sends one packet carrying oldId, the int taken from argument 0, and nothing else.
 */
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionStartCardChange].
/// </summary>
public class SendActionStartCardChange : SendAction
{
	private int oldId = 0;

	public SendActionStartCardChange()
	{

	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		oldId = (int)GetArgument(0);
	}
	// 준비.
	protected override void OnDo()
	{
		SP2Packet packet = new SP2Packet(packetId);
		packet.Push(oldId);
		Send(packet);
	}
}
