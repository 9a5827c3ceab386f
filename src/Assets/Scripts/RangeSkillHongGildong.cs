/*
 * The skill is usable only if at least one skill-explosion offset, added to the player's tile,
 * lands on an in-map tile with no unit. When globalInactive is true, CheckInactive reports every
 * tile as Unit; otherwise it reports Not. Example: with offsets (1,0) and (-1,0), the skill stays
 * usable if either neighbour is inside the map and empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RangeSkillHongGildong : RangeSkill
{
    // 주변(스킬 폭발 좌표)의 빈 타일에 분신을 만든다: 빈 타일이 없으면 쓸 수 없다.
    protected override bool IsGlobalInactive()
    {
        IList<Coordinate> explosionCoordinates = ability.GetSkillExplosionCoordinates();
        // A missing explosion list is logged and treated as unusable.
        if (explosionCoordinates == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return true;
        }

        Coordinate center = new Coordinate();
        center.SetCoordinate(GetPlayerMapIndex());

        foreach (Coordinate explosionCoordinate in explosionCoordinates)
        {
            if (MapManager.IsOutMap(explosionCoordinate.PlusX(center.X), explosionCoordinate.PlusY(center.Y)))
            {
                continue;
            }

            if (unitManager.MapIndex.IsEmpty(explosionCoordinate.PlusMapIndex(center)))
            {
                return false;
            }
        }

        return true;
    }

    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        if (globalInactive)
        {
            return Range.InactiveType.Unit;
        }

        return Range.InactiveType.Not;
    }
}
