/*
 * Sends the tutorial stage, the int taken from argument 0, as the only payload.
 */
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionTutorialStage].
/// </summary>
public class SendActionTutorialStage : SendAction
{
	private int tutorialStage = 0;

	public SendActionTutorialStage()
	{
		
	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		tutorialStage = (int)GetArgument(0);
	}
	// 준비.
	protected override void OnDo()
	{
		SP2Packet packet = new SP2Packet(packetId);
		packet.Push(tutorialStage);
		Send(packet);
	}
}
