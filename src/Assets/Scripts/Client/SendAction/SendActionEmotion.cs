/*
 * Sends the chosen emotion id to the server, with no window handling and no validation.
 */
using UnityEngine;
using Sp;

public class SendActionEmotion : SendAction
{
    private int emotionId;

    protected override void SetArguments()
    {
        emotionId = (int) GetArgument(0);
    }

    protected override void OnDo()
    {
        var packet = new SP2Packet(packetId);
        packet.Push(emotionId);
        Send(packet);
    }
}
