/*
 * One quest record holding an id, type, subType, state and two general values. Every field has a
 * public setter, and Quest edits records in place through them.
 */
using System;

public class QuestData
{
    /// <summary>
    /// Same value as int.MaxValue.
    /// </summary>
    public const int ReserveId = 2147483647;

    private int id;
    private int type;
    private int subType;
    private int state;
    private int value01;
    private int value02;

    public QuestData()
    {

    }

    public QuestData(int theId, int theType, int theSubType, int theState, int theValue01, int theValue02)
    {
        id = theId;
        type = theType;
        subType = theSubType;
        state = theState;
        value01 = theValue01;
        value02 = theValue02;
    }

    public int Id { get { return id; } set { id = value; } }
    public int Type { get { return type; } set { type = value; } }
    public int SubType { get { return subType; } set { subType = value; } }
    public int State { get { return state; } set { state = value; } }
    /// <summary>
    /// Quest.InitDayily resets Value01 to 0 and writes the date it is given into Value02.
    /// </summary>
    public int Value01 { get { return value01; } set { value01 = value; } }
    public int Value02 { get { return value02; } set { value02 = value; } } 
    
}
