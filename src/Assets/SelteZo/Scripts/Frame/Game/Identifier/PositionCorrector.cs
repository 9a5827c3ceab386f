/*
 * Moves an object back onto the map cell given by its Identifier, starting after Do is called. On
 * later physics steps it checks the Identifier's state, activity and index, waits while
 * ActionManager reports an action, then moves toward MapManager.GetPosition at Speed units per
 * second and snaps onto the target. Init must run first to find both components on the same
 * object.
 */
using UnityEngine;

public class PositionCorrector : Basic
{
    private enum SubState
    {
        /// <summary>
        /// End is the default, so FixedUpdate does nothing until Do is called.
        /// </summary>
        End,
        ActionCheck,
        ProcessMove
    }

    /// <summary>
    /// Units per second; it is scaled by the frame time in MoveTowards.
    /// </summary>
    private const float Speed = 8.0f;

    private Identifier      identifier      = null;
    private ActionManager   actionManager   = null;
    private SubState        subState        = SubState.End;
    private Vector3         targetPosition  = Vector3.zero;

    // OverRide
    public override void Init()
    {
        identifier = GetComponent<Identifier>();
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        
        actionManager = GetComponent<ActionManager>();
        if (actionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    public void Do()
    {
        // The check runs on the next FixedUpdate.
        subState = SubState.ActionCheck;
    }

    private void FixedUpdate()
    {
        if (subState == SubState.End) return;

        if (subState == SubState.ActionCheck)
        {
            OnActionCheck();
        }
        else if (subState == SubState.ProcessMove)
        {
            OnProcessMove();
        }
    }

    private void OnActionCheck()
    {
        if ( (identifier == null) || (actionManager == null) )
        {
            subState = SubState.End;
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (identifier.TheState != Identifier.State.Field)
        {
            subState = SubState.End;
            return;
        }

        if (identifier.gameObject.activeInHierarchy == false)
        {
            subState = SubState.End;
            return;
        }

        // Only indices 0 to 35 reach MapManager.GetPosition; any other index ends the correction.
        if ((identifier.MapIndex < 0) || (identifier.MapIndex >= 36))
        {
            subState = SubState.End;
            return;
        }

        // While an action runs, the state stays ActionCheck, so the check repeats each physics
        // step.
        if (actionManager.IsAction()) return;

        targetPosition = MapManager.GetPosition(identifier.MapIndex);


        // When the object is already at the target, the correction ends without moving it.
        if (MonoSingleton<UtilManager>.Instance.IsEqual(identifier.transform.position, targetPosition))
        {
            subState = SubState.End;
            return;
        }
        MonoSingleton<CLog>.Instance.ErrorLog();
        subState = SubState.ProcessMove;
    }

    private void OnProcessMove()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step. For example, a 0.02 s step
        // gives 0.16 units per step.
        Vector3 nextPosition = Vector3.MoveTowards(identifier.transform.position, targetPosition, Time.deltaTime * Speed);

        // Once the next position is within IsEqual's tolerance, it is snapped exactly onto the
        // target.
        if (MonoSingleton<UtilManager>.Instance.IsEqual(nextPosition, targetPosition) == false)
        {
            identifier.transform.position = nextPosition;
            return;
        }

        identifier.transform.position = targetPosition;
        subState = SubState.End;
    }
}
