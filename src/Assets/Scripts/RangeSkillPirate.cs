using System;
using UnityEngine;

public class RangeSkillPirate : RangeSkill
{
    // 빈 타일에 해적 대포 토큰을 소환한다.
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
