/*
 * Sends two int values taken from arguments 0 and 1, pushed in that order after the packet id.
 */
using UnityEngine;

// 앱 평가 결과를 보낸다.
public class SendActionAppReview : SendAction
{
	// 평가.
	private int rejection;
	private int agree;

	// 설정.
	protected override void SetArguments()
	{
		rejection = (int)GetArgument(0);
		agree = (int)GetArgument(1);
	}

	// 수행.
	protected override void OnDo()
	{
		SP2Packet packet = new SP2Packet(packetId);

		packet.Push(rejection);
		packet.Push(agree);

		Send(packet);
	}
}
