/*
 * Keeps a player's leaders as a list of id and type pairs, capped at Max entries, with lookups by
 * id and by type. Add refuses a full list, a zero id or type, and an id already present, returning
 * false in each case.
 */
using System;
using System.Collections.Generic;

public class Leader
{
    public const int Max = 100;

    private List<LeaderData> datas = new List<LeaderData>();

    public Leader()
    {

    }

    public bool Add(int theId, int theType)
    {

        if (datas.Count >= Max)
        {
            return false;
        }

        if (theId == 0)
        {
            return false;
        }

        if(theType == 0)
        {
            return false;
        }
        var wData = datas.Find(x=> x.Id == theId);
        if (wData != null)
        {
            return false;
        }

        datas.Add(new LeaderData(theId, theType));

        return true;
    }

    public IList<LeaderData> GetDatas()
    {
        return datas;
    }

    /// <summary>
    /// Linear search by id; returns 0 when the id is not held, so a 0 result means "not found".
    /// </summary>
    public int Type(int theId)
    {
        foreach (var wData in datas)
        {
            if(wData.Id != theId)
            {
                continue;
            }

            return wData.Type;
        }
        return 0;
    }

    public bool CheckSameLeaderType(int theType)
    {
        foreach (var wData in datas)
        {
            if(wData.Type != theType)
            {
                continue;
            }

            return true;
        }
        return false;
    }
}
