using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionSelectCancel].
/// (2018.06.26) - 이전 선택 과정으로 되돌림.
/// </summary>
public class SendActionSelectCancel : SendAction
{
	public SendActionSelectCancel()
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
