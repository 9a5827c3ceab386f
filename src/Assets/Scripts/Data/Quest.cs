/*
 * Keeps a player's quests as a list keyed by unique nonzero id, capped at Max (300). Add creates a
 * quest, Update rewrites all fields, UpdateState changes only the state, and Remove deletes one.
 * InitDayily runs the daily reset: it clears daily progress, adds the day's quest, then sets which
 * random daily quest is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Quest
{
    /// <summary>
    /// Named values for the int quest states: Inactive 0, Progress 1, Reward 2, Complete 3.
    /// </summary>
    public enum State : int
    {
        Inactive = 0,
        Progress,
        Reward,
        Complete
    }

    public const int Max = 300;

    private List<QuestData> datas = new List<QuestData>();

    public Quest()
    {

    }

    public bool Add(int theId, int theType, int theSubType, int theState, int theValue01, int theValue02)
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

        if (theSubType == 0)
        {
            return false;
        }

        var wData = datas.Find(x => x.Id == theId);
        if (wData != null)
        {
            return false;
        }

        datas.Add(new QuestData(theId, theType, theSubType, theState, theValue01, theValue02));
        
        return true;
    }

    public bool Update(int theId, int theType, int theSubType, int theState, int theValue01, int theValue02)
    {
       
        if (theId == 0)
        {
            return false;
        }
        
        if (theType == 0)
        {
            return false;
        }
        
        if (theSubType == 0)
        {
            return false;
        }

        var wData = datas.Find(x => x.Id == theId);
        if (wData == null)
        {
            return false;
        }

        wData.Type = theType;
        wData.SubType = theSubType;
        wData.State = theState;
        wData.Value01 = theValue01;
        wData.Value02 = theValue02;

        return true;
    }

    public bool UpdateState(int theId, int theState)
    {

        if (theId == 0)
        {
            return false;
        }

        var wData = datas.Find(x => x.Id == theId);
        if (wData == null)
        {
            return false;
        }

        wData.State = theState;

        return true;
    }

    public void InitDayily(int date, int todayId, int todayType, IList<int> dailyTypes, IList<int> dailyRandomTypes)
    {
        foreach (var wData in datas)
        {
            if (!dailyTypes.Contains(wData.Type))
            {
                continue;
            }

            wData.Value01 = 0;
            wData.Value02 = date;
        }

        // Adds the day's quest with subType 1 and state 1 (Progress). If the id already exists or
        // the list is full, Add returns false, the result is ignored, and Add leaves the list
        // unchanged.
        Add(todayId, todayType, 1, 1, 0, date);

        // Runs after the Add, so the new quest is included. Among random daily types, only quests
        // whose type equals todayType become Progress (1); the rest become Inactive (0). Example:
        // with random types {5, 6} and todayType 6, type 6 quests are active and type 5 quests are
        // switched off.
        foreach (var wData in datas)
        {
            if (!dailyRandomTypes.Contains(wData.Type))
            {
                continue;
            }

            if (wData.Type == todayType)
            {
                wData.State = 1;
            }
            else
            {
                wData.State = 0;
            }

            wData.Value01 = 0;
            wData.Value02 = date;
        }
    }

    public IList<QuestData> GetDatas()
    {
        return datas;
    }

    public void Remove(int id)
    {
        var wData = datas.Find(x => x.Id == id);

        if (wData == null)
        {
            return;
        }

        datas.Remove(wData);
    }

}
