/*
 * Centres the explosion on the player's own tile through GetTargetMapIndex. CheckInactive accepts
 * the targetMapIndex tile before any other check, then allows only other friendly units. The
 * defender itself reports NotMe, opponents report NotMyTeam, and allies under IceQueen report
 * BuffIceQueen.
 */
using System;
using UnityEngine;

public class RangeSkillExplosionDefender : RangeSkillExplosion
{
    // 수비수: 자기 주변의 아군을 지킨다 (BuffDefenderConductor).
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

        // 얼음 여왕 버프 우선
        if (buffManager.IsHaveType(hitIdentifier, Buff.Type.IceQueen))
        {
            return Range.InactiveType.BuffIceQueen;
        }

        return Range.InactiveType.Not;
    }
}
