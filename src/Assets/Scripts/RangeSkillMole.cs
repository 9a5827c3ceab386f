/*
 * Allows only tiles with no unit and reports Unit otherwise. Items on the tile are not checked
 * here.
 */
using System;
using UnityEngine;

public class RangeSkillMole : RangeSkill
{
    // 빈 타일로 땅을 파고 나온다.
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
