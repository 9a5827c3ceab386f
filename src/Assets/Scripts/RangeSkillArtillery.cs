/*
 * Decides which tiles the artillery skill may target. CheckInactive returns Not only for a tile
 * holding an opposing unit that has none of the ItemHider, InvisibleMan or Submarine buffs and
 * that buffManager lets be attacked as a Target. The first failed check picks the InactiveType, so
 * a friendly unit with a hiding buff reports MyTeam.
 */
using System;
using UnityEngine;

public class RangeSkillArtillery : RangeSkill
{
    // 상대 유닛에게 포탄을 쏜다.
    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        // Unit가 존재하지 않는지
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

        // Buff체크
        if (buffManager.IsHaveType(hitIdentifier, Buff.Type.ItemHider))
        {
            return Range.InactiveType.BuffItemHider;
        }
        if (buffManager.IsHaveType(hitIdentifier, Buff.Type.InvisibleMan))
        {
            return Range.InactiveType.BuffInvisibleMan;
        }
        if (buffManager.IsHaveType(hitIdentifier, Buff.Type.Submarine))
        {
            return Range.InactiveType.BuffSubmarine;
        }

        // 공격 받을 수 있는지
        if (!buffManager.IsCanAttacked(hitIdentifier.Id, SelectType.Target))
        {
            return Range.InactiveType.CannotAttacked;
        }

        return Range.InactiveType.Not;
    }
}
