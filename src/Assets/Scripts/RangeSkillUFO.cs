/*
 * Runs the UFO skill in two steps, keyed on the SkillUFO's target id. With no target, a cell must
 * hold a pushable own-team unit that is not a leader and has none of the ItemHider, InvisibleMan
 * and Submarine buffs. Once a target is chosen, only empty cells are accepted.
 */
using System;
using UnityEngine;

public class RangeSkillUFO : RangeSkill
{
    /// <summary>
    /// Stays null if the object has no SkillUFO, and then only the first step's tests run.
    /// </summary>
    private SkillUFO skill = null;

    protected override void OnInit()
    {
        skill = GetComponent<SkillUFO>();
    }

    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        // Skill 적용 범위 체크
        Identifier hitIdentifier = unitManager.MapIndex.Find(mapIndex);
        // Any id other than -1 switches the checks to the destination step.
        if (skill != null && skill.GetTargetId() != -1)
        {
            if (hitIdentifier != null)
            {
                return Range.InactiveType.Unit;
            }

            return Range.InactiveType.Not;
        }

        // Unit이 있는지
        if (hitIdentifier == null)
        {
            return Range.InactiveType.NotUnit;
        }

        // 아군인지
        if (!IsMyTeam(hitIdentifier))
        {
            return Range.InactiveType.NotMyTeam;
        }

        // 방장인지
        if (IsLeader(hitIdentifier))
        {
            return Range.InactiveType.Leader;
        }

        // Buff 체크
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

        // 밀쳐질 수 있는 상태인지
        if (!buffManager.IsCanPush(hitIdentifier.Id))
        {
            return Range.InactiveType.BuffNotPush;
        }

        return Range.InactiveType.Not;
    }
}
