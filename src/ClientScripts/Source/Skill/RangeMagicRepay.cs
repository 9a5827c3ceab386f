/*
 * Allows repay only on a tile holding a unit for which IsMyTeam is true. An empty tile reports
 * NotUnit, and any other unit reports NotMyTeam.
 */
using System.Collections.Generic;

// 되갚기: 아군 유닛에게 건다 (받은 피해를 공격자에게 돌려준다).
public class RangeMagicRepay : RangeMagic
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
