/*
 * Keeps queued action requests in first-in, first-out order. The head is read with GetFirstType
 * and SetFirstArguments and dropped with RemoveFirst.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ActionReserveManager
{
    private List<ActionReserve> reserves = new List<ActionReserve>();
    
    public void AddReserve(ActionType theType, ArrayList theArguments)
    {
        // Requests of type None are dropped without being queued.
        if(ActionType.None == theType)
        {
            return;
        }

        ActionReserve actionReserve = new ActionReserve();

        // Copies each argument, so the caller may clear its own list afterwards.
        foreach(object argument in theArguments)
        {
            actionReserve.AddArgument(argument);
        }

        actionReserve.TheType = theType;

        reserves.Add(actionReserve);
    }

    public bool IsExist()
    {
        if(0 != reserves.Count)
        {
            return true;
        }

        return false;
    }

    public ActionType GetFirstType()
    {
        if(0 == reserves.Count)
        {
            return ActionType.None;
        }

        return reserves[0].TheType;
    }

    /// <summary>
    /// Appends rather than replaces, so the target list should be empty first. On an empty queue it
    /// does nothing.
    /// </summary>
    public void SetFirstArguments(ArrayList theReturnArguments)
    {
        if (0 == reserves.Count)
        {
            return;
        }

        for(int index = 0; index < reserves[0].GetArgumentCount(); ++index)
        {
            theReturnArguments.Add(reserves[0].GetArgument(index));
        }
    }

    /// <summary>
    /// RemoveAt throws on an empty list, so callers check IsExist first.
    /// </summary>
    public void RemoveFirst()
    {
        reserves.RemoveAt(0);
    }

    public bool IsReserveType(ActionType type)
    {
        foreach(ActionReserve reserve in reserves)
        {
            if(type == reserve.TheType)
            {
                return true;
            }
        }

        return false;
    }
}
