/*
 * Sends a unit id and a damage amount to the server, with no validation and no busy window.
 */
using UnityEngine;

public class SendActionLeaderDamage : SendAction
{
    private int unitId;
    private int damage;

    protected override void SetArguments()
    {
        unitId = (int) GetArgument(0);
        damage = (int) GetArgument(1);
    }

    protected override void OnDo()
    {
        // Packet order: the unit id, then the damage. Both are read from arguments 0 and 1 as
        // boxed ints.
        var packet = new SP2Packet(packetId);
        packet.Push(unitId);
        packet.Push(damage);
        Send(packet);
    }
}
