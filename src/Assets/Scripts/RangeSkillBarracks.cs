/*
 * Allows only tiles with no unit; an occupied tile reports Unit. Items and buffs are not checked.
 */
using System;
using UnityEngine;

public class RangeSkillBarracks : RangeSkill
{
    // 빈 타일에 병사 토큰을 소환한다.
    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        // Unit이 있는지
        Identifier hitIdentifier = unitManager.MapIndex.Find(mapIndex);
        if (hitIdentifier != null)
        {
            return Range.InactiveType.Unit;
        }

        return Range.InactiveType.Not;
    }
}
