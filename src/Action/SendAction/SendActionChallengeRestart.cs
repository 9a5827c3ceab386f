/*
 * Sends a packet holding only its packet id; it takes no arguments.
 */
using UnityEngine;

public class SendActionChallengeRestart : SendAction
{
	// 설정.
	protected override void SetArguments()
	{
	}

	// 수행.
	protected override void OnDo()
	{
		SP2Packet packet = new SP2Packet(packetId);

		Send(packet);
	}
}
