/*
 * Single id and type pair stored by Leader; both values can still be changed after construction
 * through the properties.
 */
using System;

public class LeaderData
{
    private int id;
    private int type;

    public LeaderData()
    {

    }

    public LeaderData(int theId, int theType)
    {
        id = theId;
        type = theType;
    }
    
    public int Id { get { return id; } set { id = value; } }
    public int Type { get { return type; } set { type = value; } }

}
