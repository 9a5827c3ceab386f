/*
 * Applies the server's result for moving a unit. Init caches the unit, play-log, AI and
 * network-delay managers. Do reads a sub type, a unit id and a target map index, finds the unit,
 * and has its ActionManager run a Move from its current map index to the target. It then updates
 * the unit's AimerUnit, switches the AI to Receive and logs the move.
 */
using UnityEngine;

public class ReceiveActionMove : ReceiveAction
{
    private UnitManager         unitManager;
    private PlayLogger          playLogger;
    private AIEntityManager     aiEntityManager;
    private NetworkDelayManager networkDelayManager;

    public enum SubType
    {
        Succeed,
        Error,
    }

    public override void Init()
    {
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        aiEntityManager = MonoSingleton<UtilManager>.Instance.FindComponent<AIEntityManager>("AIEntityManager");
        if (aiEntityManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        networkDelayManager = MonoSingleton<UtilManager>.Instance.FindComponent<NetworkDelayManager>("NetworkDelayManager");
        if (networkDelayManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
    }

    public override void Do(SP2Packet respond)
	{
        if (unitManager == null || playLogger == null || networkDelayManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Runs before the sub type is read, so it also runs for an Error reply.
        networkDelayManager.Complete();

        int subType = respond.PopInt();

        if (subType == (int)SubType.Error)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

		int id = respond.PopInt();
        // The raw target index is converted by FakeMapIndex before use.
        int mapIndex = MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(respond.PopInt());

        // Identifier
        Identifier identifier = unitManager.Id.Find(id);
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // Action
        ActionManager actionManager = identifier.GetComponent<ActionManager>();
        if (actionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // The arguments are the current index and then the destination, read before DoAction runs.
        // For example, a unit at 5 moving to 9 passes 5 and then 9.
        actionManager.AddArgument(identifier.MapIndex);
        actionManager.AddArgument(mapIndex);
        actionManager.DoAction(ActionType.Move);

        OpponentUnitRangeMove(identifier);
        aiEntityManager.Change(AIEntityManager.State.Receive);

        // Log
        playLogger.LogMove(identifier, mapIndex);
	}

    /// <summary>
    /// Needs an AimerUnit on the unit; without one it logs and returns, after the move has already
    /// run.
    /// </summary>
    private void OpponentUnitRangeMove(Identifier identifier)
    {
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        AimerUnit aimerUnit = identifier.GetComponent<AimerUnit>();
        if (aimerUnit == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        aimerUnit.OpponentUnitRangeMove();
    }
}
