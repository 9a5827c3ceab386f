/*
 * Sends a packet with no body, carrying only this action's packet id.
 */
using UnityEngine;

public class SendActionEmotionIgnore : SendAction
{
    protected override void SetArguments()
    {
    }

    protected override void OnDo()
    {
        var packet = new SP2Packet(packetId);
        Send(packet);
    }
}
