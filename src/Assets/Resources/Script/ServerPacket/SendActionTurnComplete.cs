using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionTurnComplete].
/// (2018.09.11) - 턴 종료을 보고합니다.
/// </summary>
public class SendActionTurnComplete : SendAction
{
	public SendActionTurnComplete()
	{

	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		
	}
	// 준비.
	protected override void OnDo()
	{
		// There is no payload; the packet id alone carries the request.
		SP2Packet packet = new SP2Packet(packetId);
		Send(packet);
	}
}
