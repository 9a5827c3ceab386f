/*
 * Holds one queued action request: its type and a copy of the arguments staged for it. Arguments
 * are read back by index, and out-of-range indices return null.
 */
using System;
using System.Collections;

public class ActionReserve
{
    private ActionType type;
    public ActionType TheType
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
        }
    }

    private ArrayList arguments = new ArrayList();
    public void AddArgument(object argument)
    {
        arguments.Add(argument);
    }

    public object GetArgument(int array)
    {
        if (array < 0)
        {
            return null;
        }

        if (array >= arguments.Count)
        {
            return null;
        }

        return arguments[array];
    }

    public int GetArgumentCount()
    {
        return arguments.Count;
    }

}
