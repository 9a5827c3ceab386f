/*
 * Decides whether a board cell is a valid Poler target. It applies the same unit, team and buff
 * tests as the other single-target skills, in the same order, then adds one test on whether the
 * target can be moved or hit at all. The first failing test decides the returned reason.
 */
using System;
using UnityEngine;

public class RangeSkillPoler : RangeSkill
{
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

        // 밀쳐지지도 않고 공격 받을 수도 없는지
        if (!buffManager.IsCanPush(hitIdentifier.Id) && !buffManager.IsCanAttacked(hitIdentifier.Id, SelectType.Target))
        {
            // Rejects only when both are ruled out, so a unit that can still be pushed, or can
            // still be attacked as a target, stays selectable.
            return Range.InactiveType.NotAttackAndPush;
        }

        return Range.InactiveType.Not;
    }
}
