/*
 * Sends a unit move to a map position, then passes that position, unconverted, to the network
 * delay manager.
 */
using UnityEngine;

public class SendActionMove : SendAction
{
    private int unitId;
    private int mapIndex;

    private NetworkDelayManager networkDelayManager;

    protected override void OnInit()
    {
        networkDelayManager = MonoSingleton<UtilManager>.Instance.FindComponent<NetworkDelayManager>("NetworkDelayManager");
        if(networkDelayManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    protected override void SetArguments()
    {
        unitId = (int) GetArgument(0);
        mapIndex = (int) GetArgument(1);
    }

    protected override void OnDo()
    {
        // A missing delay manager drops the move silently in OnDo.
        if(networkDelayManager == null)
        {
            return;
        }

        var packet = new SP2Packet(packetId);
        packet.Push(unitId);
        // The position is converted by RealMapIndex for the packet only.
        packet.Push(MonoSingleton<MapIndexChanger>.Instance.RealMapIndex(mapIndex));
        Send(packet);
        
        // Runs after Send, with the index as the caller gave it.
        networkDelayManager.Do(mapIndex);
    }
}
