/*
 * Accepts only a cell that holds the caster's own team leader. An empty cell, an enemy unit and an
 * ally that is not a leader each return their own reason.
 */
using System;
using UnityEngine;

public class RangeSkillSealer : RangeSkill
{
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

        // 방장이 아닌지
        if (!IsLeader(hitIdentifier))
        {
            return Range.InactiveType.NotLeader;
        }

        return Range.InactiveType.Not;
    }
}
