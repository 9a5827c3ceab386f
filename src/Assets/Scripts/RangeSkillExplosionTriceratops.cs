using System;
using UnityEngine;

public class RangeSkillExplosionTriceratops : RangeSkillExplosionSpearman
{
    // 트리케라톱스: 대상 방향으로 돌진하며 상대 유닛을 밀어낸다 (SkillTriceratops).
    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        // 고른 자리는 확정할 수 있어야 한다.
        if (mapIndex == targetMapIndex)
        {
            return Range.InactiveType.Not;
        }

        // 유닛이 존재하지 않는지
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

        // 자신의 팀인지
        if (IsMyTeam(hitIdentifier))
        {
            return Range.InactiveType.MyTeam;
        }

        // 밀쳐질 수 있는지
        if (!buffManager.IsCanPush(hitIdentifier.Id))
        {
            return Range.InactiveType.BuffNotPush;
        }

        return Range.InactiveType.Not;
    }
}
