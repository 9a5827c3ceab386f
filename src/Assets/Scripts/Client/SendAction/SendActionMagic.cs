/*
 * Sends a magic action by a unit between two map positions, then passes the second position to the
 * network delay manager. Positions go through MapIndexChanger.RealMapIndex for the packet, but the
 * delay manager gets the value as passed in.
 */
using UnityEngine;
using Sp;

public class SendActionMagic : SendAction
{
    private int unitId;
    /// <summary>
    /// Map indexes are kept in the caller's form and converted only when they are pushed into the
    /// packet.
    /// </summary>
    private int mapIndexFirst;
    private int mapIndexSecond;
    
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
        mapIndexFirst = (int) GetArgument(1);
        mapIndexSecond = (int) GetArgument(2);
    }

    protected override void OnDo()
    {
        // Without the delay manager the action is dropped silently, with no log entry in OnDo.
        if(networkDelayManager == null)
        {
            return;
        }

        var packet = new SP2Packet(packetId);
        packet.Push(unitId);
        // Both indexes are converted before being sent. For the first index a and the second index
        // b, the packet holds the unit id, RealMapIndex(a) and RealMapIndex(b).
        packet.Push(MonoSingleton<MapIndexChanger>.Instance.RealMapIndex(mapIndexFirst));
        packet.Push(MonoSingleton<MapIndexChanger>.Instance.RealMapIndex(mapIndexSecond));
        Send(packet);
        
        // Runs after Send, and receives the unconverted second index.
        networkDelayManager.Do(mapIndexSecond);
    }
}
