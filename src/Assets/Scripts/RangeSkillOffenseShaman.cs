using System;
using UnityEngine;

public class RangeSkillOffenseShaman : RangeSkill
{
    // 빈 타일에 토템 토큰을 소환한다 (공격/방어 주술사).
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
