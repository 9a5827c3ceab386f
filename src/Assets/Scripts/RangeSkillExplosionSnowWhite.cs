using System;
using UnityEngine;

public class RangeSkillExplosionSnowWhite : RangeSkillExplosion
{
    // 백설공주: 자기 주변의 빈 타일에 난쟁이 토큰이 나온다 (RangeSkillSnowWhite 와 같은 자리 기준).
    protected override int GetTargetMapIndex()
    {
        return GetPlayerMapIndex();
    }

    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        // 고른 자리는 확정할 수 있어야 한다.
        if (mapIndex == targetMapIndex)
        {
            return Range.InactiveType.Not;
        }

        // Unit이 있는지
        Identifier hitIdentifier = unitManager.MapIndex.Find(mapIndex);
        if (hitIdentifier != null)
        {
            return Range.InactiveType.Unit;
        }

        return Range.InactiveType.Not;
    }
}
