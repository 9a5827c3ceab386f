using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionTutorial].
/// (2017.02.14) - 튜토리얼 캠페인 여정을 보고합니다.
/// </summary>
public class SendActionTutorial : SendAction
{
	private int ranking = 0;
	private int roulette = 0;

	public SendActionTutorial()
	{
		
	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		ranking = (int)GetArgument(0);
		roulette = (int)GetArgument(1);
	}
	// 준비.
	protected override void OnDo()
	{
		SP2Packet packet = new SP2Packet(packetId);
		// ranking is pushed before roulette, and both are sent unchecked.
		packet.Push(ranking);
		packet.Push(roulette);
		Send(packet);
	}
}
