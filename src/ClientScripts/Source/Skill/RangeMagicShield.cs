/*
 * The tile must hold a unit for which IsMyTeam is true. Otherwise the tile reports NotUnit when it
 * is empty, or NotMyTeam.
 */
using System.Collections.Generic;

// 방어막, 회복: 아군 유닛에게 건다.
public class RangeMagicShield : RangeMagic
{
    protected override InactiveType CheckInactive(int mapIndex)
    {
        Identifier theIdentifier = unitManager.MapIndex.Find(mapIndex);
        if (theIdentifier == null)
            return InactiveType.NotUnit;

        if (IsMyTeam(theIdentifier) == false)
            return InactiveType.NotMyTeam;

        return InactiveType.Not;
    }
}
