/*
 * Allows any non-leader unit that has none of the IceQueen, ItemHider, InvisibleMan or Submarine
 * buffs, on either team, since no team check is made. Checks run in order, so a leader that also
 * has a buff reports Leader.
 */
using System;
using UnityEngine;

public class RangeSkillChanger : RangeSkill
{
    // 유닛을 다른 토큰(골렘, 닭)으로 바꾼다.
    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        // Unit이 있는지
        Identifier hitIdentifier = unitManager.MapIndex.Find(mapIndex);
        if (hitIdentifier == null)
        {
            return Range.InactiveType.NotUnit;
        }

        // 방장인지
        if (IsLeader(hitIdentifier))
        {
            return Range.InactiveType.Leader;
        }

        // Buff가 있는지
        if (buffManager.IsHaveType(hitIdentifier, Buff.Type.IceQueen))
        {
            return Range.InactiveType.BuffIceQueen;
        }
        if (buffManager.IsHaveType(hitIdentifier, Buff.Type.ItemHider))
        {
            return Range.InactiveType.BuffItemHider;
        }
        if (buffManager.IsHaveType(hitIdentifier, Buff.Type.InvisibleMan))
        {
            return Range.InactiveType.BuffInvisibleMan;
        }
        if (buffManager.IsHaveType(hitIdentifier, Buff.Type.Submarine))
        {
            return Range.InactiveType.BuffSubmarine;
        }

        return Range.InactiveType.Not;
    }
}
