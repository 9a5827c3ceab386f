/*
 * Holds one queued loading request: its LoadingType and an ordered list of arguments.
 */
using System;
using System.Collections;

public class LoadingReserve
{
    private LoadingType type;

    private ArrayList arguments = new ArrayList();

    public LoadingType TheType
    {
        get
        {
            return this.type;
        }
        set
        {
            this.type = value;
        }
    }

    public void AddArgument(object argument)
    {
        this.arguments.Add(argument);
    }

    /// <summary>
    /// Out-of-range indices return null rather than throwing. For example, with two arguments both
    /// GetArgument(2) and GetArgument(-1) yield null.
    /// </summary>
    public object GetArgument(int array)
    {
        if (array < 0)
        {
            return null;
        }
        if (array >= this.arguments.Count)
        {
            return null;
        }
        return this.arguments[array];
    }

    public int GetArgumentCount()
    {
        return this.arguments.Count;
    }
}
