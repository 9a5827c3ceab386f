/*
 * Limits the Ice Queen's explosion to opposing, non-leader units in a line of three through the
 * selected tile. CheckInactive accepts the targetMapIndex tile outright, then rejects empty tiles,
 * allies and leaders. IsSkip keeps only the tiles that CheckDirection accepts.
 */
using System;
using UnityEngine;

public class RangeSkillExplosionIceQueen : RangeSkillExplosion
{
    // 얼음 여왕: 대상과 그 양옆(가로 또는 세로) 상대 유닛을 얼린다. 리더는 얼지 않는다 (SkillIceQueen).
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

        // 우리팀인지
        if (IsMyTeam(hitIdentifier))
        {
            return Range.InactiveType.MyTeam;
        }

        // 리더인지
        if (IsLeader(hitIdentifier))
        {
            return Range.InactiveType.Leader;
        }

        return Range.InactiveType.Not;
    }

    public override bool IsSkip(int selectMapIndex, int mapIndex)
    {
        // Before any tile is selected (-1), nothing is skipped.
        if (selectMapIndex == -1)
        {
            return false;
        }

        return !CheckDirection(selectMapIndex, mapIndex);
    }

    // 가로 세로 범위를 체크한다.
    private bool CheckDirection(int selectMapIndex, int mapIndex)
    {
        if (mapIndex == selectMapIndex)
        {
            return true;
        }

        // X is compared first. When the selection shares the caster's X, the tiles one index
        // either side pass; when it shares Y, the tiles six indices either side pass. A selection
        // in neither the caster's row nor column lets only itself through.
        if (MapManager.GetX(selectMapIndex) == MapManager.GetX(identifier.MapIndex))
        {
            // (-1, 0), (0, 0), (1, 0)
            if (mapIndex == selectMapIndex - 1 || mapIndex == selectMapIndex + 1)
            {
                return true;
            }
        }
        else if (MapManager.GetY(selectMapIndex) == MapManager.GetY(identifier.MapIndex))
        {
            // (0, -6), (0, 0), (0, 6)
            if (mapIndex == selectMapIndex - 6 || mapIndex == selectMapIndex + 6)
            {
                return true;
            }
        }

        return false;
    }
}
