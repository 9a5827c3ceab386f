/*
 * Decides which tiles go-back magic can target. The tile must hold a unit that is not a leader or
 * a token and has none of the ItemHider, InvisibleMan or Submarine buffs.
 */
using System.Collections.Generic;

// 되돌리기: 필드의 유닛을 손 카드로 돌려보낸다. 리더와 토큰은 돌려보낼 수 없다.
public class RangeMagicGoBack : RangeMagic
{
    protected override InactiveType CheckInactive(int mapIndex)
    {
        // The checks run in order and the first failing one decides the InactiveType. For example,
        // a leader carrying a Submarine buff reports Leader.
        Identifier theIdentifier = unitManager.MapIndex.Find(mapIndex);
        if (theIdentifier == null)
            return InactiveType.NotUnit;

        if (IsLeader(theIdentifier))
            return InactiveType.Leader;

        if (theIdentifier.IsToken())
            return InactiveType.Token;

        if (buffManager.IsHaveType(theIdentifier, Buff.Type.ItemHider))
            return InactiveType.BuffItemHider;

        if (buffManager.IsHaveType(theIdentifier, Buff.Type.InvisibleMan))
            return InactiveType.BuffInvisibleMan;

        if (buffManager.IsHaveType(theIdentifier, Buff.Type.Submarine))
            return InactiveType.BuffSubmarine;

        return InactiveType.Not;
    }
}
