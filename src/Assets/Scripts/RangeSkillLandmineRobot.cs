/*
 * Allows a tile with no unit, unless the item found there is one that IsHaveTeam accepts.
 * FindIdentifier ignores items that are not live, so a spent item does not block the tile.
 */
using System;
using UnityEngine;

public class RangeSkillLandmineRobot : RangeSkill
{
    // 빈 타일에 아이템(지뢰, 덫, 묘목...)을 설치한다.
    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        // Unit이 존재하는지
        Identifier hitIdentifier = unitManager.MapIndex.Find(mapIndex);
        if (hitIdentifier != null)
        {
            return Range.InactiveType.Unit;
        }

        // Item이 Team인지
        Identifier itemIdentifier = itemManager.FindIdentifier(mapIndex);
        if (IsHaveTeam(itemIdentifier))
        {
            return Range.InactiveType.HaveTeamItem;
        }

        return Range.InactiveType.Not;
    }
}
