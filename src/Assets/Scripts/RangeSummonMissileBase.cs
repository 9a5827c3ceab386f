/*
 * A summon variant centred on the player's cell that takes its entrance cells from the ability's
 * entrance coordinates. OnActive therefore uses the base marking whenever that list is not null. A
 * cell is off only when it is occupied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RangeSummonMissileBase : RangeSummon
{
    protected override int GetTargetMapIndex()
    {
        return GetPlayerMapIndex();
    }

    protected override IList<Coordinate> GetCoordinates()
    {
        return ability.GetEntranceCoordinates();
    }

    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        if (!unitManager.MapIndex.IsEmpty(mapIndex))
        {
            return Range.InactiveType.Unit;
        }

        return Range.InactiveType.Not;
    }
}
