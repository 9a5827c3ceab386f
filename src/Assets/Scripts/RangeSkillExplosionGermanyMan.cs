/*
 * Filters the explosion range. CheckInactive accepts the chosen target tile and any tile holding
 * an opposing unit. IsSkip drops the single tile lying one step past the selected tile, away from
 * the user. That direction is judged from the row and index offset between the selected tile and
 * the user's map index.
 */
using System;
using UnityEngine;

public class RangeSkillExplosionGermanyMan : RangeSkillExplosion
{
    // 수류탄 투척: 범위 안의 상대 유닛이 맞는다. 대상 바로 뒤 타일은 빠진다 (WeaponGermanyManSkill).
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
        // A value of -1 means no tile is selected yet, so nothing is skipped.
        if (selectMapIndex == -1)
        {
            return false;
        }

        return !CheckDirection(selectMapIndex, mapIndex);
    }

    private bool CheckDirection(int selectMapIndex, int mapIndex)
    {
        int addMapIndex = mapIndex - selectMapIndex;
        if (addMapIndex == 0)
        {
            return true;
        }

        int ofsMapIndex = selectMapIndex - identifier.MapIndex;

        // The row difference decides first. Only when the selected tile shares the user's row does
        // the index remainder pick the sideways case. Example: if y > 0 and mapIndex =
        // selectMapIndex + 6, this returns false, so IsSkip skips that tile.
        int y = selectMapIndex / MapManager.Width - identifier.MapIndex / MapManager.Width;

        int ofsY = ofsMapIndex % MapManager.Width;

        if (y != 0 && y > 0)
        {
            // 아래쪽
            if (addMapIndex != 6)
            {
                return true;
            }
        }
        else if (y != 0 && y < 0)
        {
            // 위쪽
            if (addMapIndex != -6)
            {
                return true;
            }
        }
        else if (ofsY != 0 && ofsY > 0)
        {
            // 좌측
            if (addMapIndex != 1)
            {
                return true;
            }
        }
        else if (ofsY != 0 && ofsY < 0)
        {
            // 우측
            if (addMapIndex != -1)
            {
                return true;
            }
        }

        // This is also reached when the selected tile is the user's own. In that case every tile
        // but the selected one is skipped.
        return false;
    }
}
