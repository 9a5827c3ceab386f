/*
 * Hits opposing units on a straight run of tiles that starts at the selected tile and continues
 * away from the caster. CheckInactive accepts targetMapIndex outright and otherwise needs an
 * opposing unit. IsSkip skips nothing before a selection exists, then skips every tile
 * CheckDirection rejects. CheckDirection is protected, so RangeSkillExplosionTriceratops, which
 * derives from this class, inherits it.
 */
using System;
using UnityEngine;

public class RangeSkillExplosionSpearman : RangeSkillExplosion
{
    // 창병: 대상 방향으로 이어진 타일의 상대 유닛이 맞는다 (SkillSpearman.CheckDirection).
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

    public override bool IsSkip(int selectMapIndex, int mapIndex)
    {
        if (selectMapIndex == -1)
        {
            return false;
        }

        return !CheckDirection(selectMapIndex, mapIndex);
    }

    protected bool CheckDirection(int selectMapIndex, int mapIndex)
    {
        // dir is the index step from caster to selection, and dir2 is the offset from the
        // selection to the tile. Example: caster 8 and selection 9 give dir 1, so tiles 10 to 14
        // (dir2 1 to 5) pass. For a dir other than ±1 or ±6, only the selection itself passes.
        int dir = selectMapIndex - identifier.MapIndex;
        int dir2 = mapIndex - selectMapIndex;
        if (dir2 == 0) { return true; }

        if (dir == 1)
        {
            if (0 < dir2 && dir2 < 6) { return true; }
        }
        else if (dir == -1)
        {
            if (-6 < dir2 && dir2 < 0) { return true; }
        }
        else if (dir == 6)
        {
            if (6 <= dir2) { return true; }
        }
        else if (dir == -6)
        {
            if (dir2 <= -6) { return true; }
        }
        return false;
    }
}
