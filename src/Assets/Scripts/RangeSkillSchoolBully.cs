/*
 * Decides whether a cell holds a valid SchoolBully target. It needs a unit of either team, since
 * no team test is made, that has an Ability and an attack of at least 1, is not a leader and has
 * none of the four blocking buffs.
 */
using System;
using UnityEngine;

public class RangeSkillSchoolBully : RangeSkill
{
    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        // Unit이 있는지
        Identifier hitIdentifier = unitManager.MapIndex.Find(mapIndex);
        if (hitIdentifier == null)
        {
            return Range.InactiveType.NotUnit;
        }

        Ability hitAbility = hitIdentifier.GetComponent<Ability>();
        if (hitAbility == null)
        {
            // A unit without an Ability is reported the same way as an empty cell.
            return Range.InactiveType.NotUnit;
        }

        // 공격력이 0인지
        if (hitAbility.CurrentAttack < 1)
        {
            // A CurrentAttack of 0 or below is rejected before the leader and buff tests run.
            return Range.InactiveType.AttackIsZero;
        }

        // 방장인지
        if (IsLeader(hitIdentifier))
        {
            return Range.InactiveType.Leader;
        }

        // Buff가 있는지
        if (buffManager.IsHaveType(hitIdentifier, Buff.Type.IceQueen))
        {
            return Range.InactiveType.BuffIceQueen;
        }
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

        return Range.InactiveType.Not;
    }
}
