using System;
using UnityEngine;

public class RangeSkillExplosionYiSunSin : RangeSkillExplosion
{
    // 이순신: 자기 주변의 아군(리더 제외)에게 버프를 준다 (SkillYiSunSin).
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
        if (hitIdentifier == null)
        {
            return Range.InactiveType.NotUnit;
        }

        // 자신인지
        if (hitIdentifier.Id == identifier.Id)
        {
            return Range.InactiveType.NotMe;
        }

        // 아군인지
        if (!IsMyTeam(hitIdentifier))
        {
            return Range.InactiveType.NotMyTeam;
        }

        // 아군 리더는 제외한다.
        if (IsLeader(hitIdentifier))
        {
            return Range.InactiveType.Leader;
        }

        // 얼음 여왕 버프 우선
        if (buffManager.IsHaveType(hitIdentifier, Buff.Type.IceQueen))
        {
            return Range.InactiveType.BuffIceQueen;
        }

        return Range.InactiveType.Not;
    }
}
