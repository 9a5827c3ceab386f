/*
 * Sends one packet carrying the unit id taken from argument 0.
 */
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionSkillCancel].
/// </summary>
public class SendActionSkillCancel : SendAction
{
	private int unitId = 0;

	public SendActionSkillCancel()
	{

	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		unitId = (int)GetArgument(0);
	}
	// 준비.
	protected override void OnDo()
	{
		SP2Packet packet = new SP2Packet(packetId);
		packet.Push(unitId);
		Send(packet);
	}
}
