/*
 * Keeps loading reservations in arrival order. LoadingManager reads the head through GetFirstType
 * and SetFirstArguments and drops it with RemoveFirst.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class LoadingReserveManager
{
    private List<LoadingReserve> reserves = new List<LoadingReserve>();

    /// <summary>
    /// LoadingType.None is silently rejected, while repeated types are accepted. The argument
    /// elements are copied into a new reserve, so the caller may clear its list afterwards.
    /// </summary>
    public void AddReserve(LoadingType theType, ArrayList theArguments)
    {
        if (theType == LoadingType.None)
        {
            return;
        }
        LoadingReserve loadingReserve = new LoadingReserve();
        IEnumerator enumerator = theArguments.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                object argument = enumerator.Current;
                loadingReserve.AddArgument(argument);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        loadingReserve.TheType = theType;
        this.reserves.Add(loadingReserve);
    }

    public bool IsExist()
    {
        return this.reserves.Count != 0;
    }

    public LoadingType GetFirstType()
    {
        if (this.reserves.Count == 0)
        {
            return LoadingType.None;
        }
        return this.reserves[0].TheType;
    }

    /// <summary>
    /// Appends the head's arguments to the given list without clearing it first, and does nothing
    /// when the queue is empty.
    /// </summary>
    public void SetFirstArguments(ArrayList theReturnArguments)
    {
        if (this.reserves.Count == 0)
        {
            return;
        }
        for (int i = 0; i < this.reserves[0].GetArgumentCount(); i++)
        {
            theReturnArguments.Add(this.reserves[0].GetArgument(i));
        }
    }

    /// <summary>
    /// Callers must check IsExist first, because List.RemoveAt(0) throws
    /// ArgumentOutOfRangeException on an empty list.
    /// </summary>
    public void RemoveFirst()
    {
        this.reserves.RemoveAt(0);
    }

    public bool IsReserveType(LoadingType type)
    {
        foreach (LoadingReserve current in this.reserves)
        {
            if (current.TheType == type)
            {
                return true;
            }
        }
        return false;
    }

    public void Clear()
    {
        this.reserves.Clear();
    }
}
