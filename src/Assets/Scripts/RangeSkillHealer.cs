/*
 * Allows only friendly units not under IceQueen. An empty tile reports NotUnit, an opponent
 * NotMyTeam and a frozen ally BuffIceQueen. Unlike the attack checks, hiding buffs do not block a
 * friendly target.
 */
using System;
using UnityEngine;

public class RangeSkillHealer : RangeSkill
{
    // 아군 유닛의 체력을 회복한다.
    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        // Unit이 있는지
        Identifier hitIdentifier = unitManager.MapIndex.Find(mapIndex);
        if (hitIdentifier == null)
        {
            return Range.InactiveType.NotUnit;
        }

        // 아군인지
        if (!IsMyTeam(hitIdentifier))
        {
            return Range.InactiveType.NotMyTeam;
        }

        // Buff체크
        if (buffManager.IsHaveType(hitIdentifier, Buff.Type.IceQueen))
        {
            return Range.InactiveType.BuffIceQueen;
        }

        return Range.InactiveType.Not;
    }
}
