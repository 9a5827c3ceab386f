using System;
using UnityEngine;

public class RangeSkillExplosionCataPult : RangeSkillExplosion
{
    // 투석기 폭발: 범위 안의 상대 유닛이 맞는다.
    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        // 고른 자리는 확정할 수 있어야 한다.
        if (mapIndex == targetMapIndex)
        {
            return Range.InactiveType.Not;
        }

        // Unit이 있는지
        Identifier hitIdentifier = unitManager.MapIndex.Find(mapIndex);
        if (hitIdentifier == null)
        {
            return Range.InactiveType.NotUnit;
        }

        // 상대팀인지
        if (IsMyTeam(hitIdentifier))
        {
            return Range.InactiveType.MyTeam;
        }

        return Range.InactiveType.Not;
    }
}
