/*
 * Accepts only a teammate other than the user whose Skill component is active and whose energy is
 * not yet full. Each failed condition returns its own inactive reason, checked in this order.
 */
using System;
using UnityEngine;

public class RangeSkillMaid : RangeSkill
{
    // 아군 유닛의 스킬 에너지를 채워준다.
    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        // Unit이 있는지
        Identifier hitIdentifier = unitManager.MapIndex.Find(mapIndex);
        if (hitIdentifier == null)
        {
            return Range.InactiveType.NotUnit;
        }

        // 아군인지
        if (!IsMyTeam(hitIdentifier))
        {
            return Range.InactiveType.NotMyTeam;
        }

        // 자신인지
        if (hitIdentifier.Id == identifier.Id)
        {
            return Range.InactiveType.NotMe;
        }

        // 사용하는 스킬이 있는지
        Skill hitSkill = hitIdentifier.GetComponent<Skill>();
        // A unit with no Skill component, or with a passive one, has no energy to refill.
        if (hitSkill == null || hitSkill.TheState == Skill.State.Passive)
        {
            return Range.InactiveType.NotActiveSkill;
        }

        // 에너지가 이미 찼는지
        if (hitSkill.CanUse())
        {
            return Range.InactiveType.EnergyFull;
        }

        return Range.InactiveType.Not;
    }
}
