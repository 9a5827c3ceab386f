/*
 * Blocks the TurretCaptain summon once the caster owns enough turrets, and otherwise accepts any
 * cell without a unit.
 */
using System;
using UnityEngine;

public class RangeSkillTurretCaptain : RangeSkill
{
    protected override bool IsGlobalInactive()
    {
        int count = unitManager.Id.Count(Identifier.Type.Turret, identifier.Id);
        // The limit is ability.GetValue(0). With a limit of 3, owning a third turret already
        // disables the skill.
        if (count >= ability.GetValue(0))
        {
            return true;
        }

        return false;
    }

    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        if (globalInactive)
        {
            return Range.InactiveType.MaxSkillSummon;
        }

        // Unit이 있는지
        Identifier hitIdentifier = unitManager.MapIndex.Find(mapIndex);
        if (hitIdentifier != null)
        {
            return Range.InactiveType.Unit;
        }
        
        return Range.InactiveType.Not;
    }
}
