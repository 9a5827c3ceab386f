/*
 * Decides whether a cell holds a valid Samurai target: an enemy that is not a leader, has no
 * blocking buff and passes a push test. The push test passes outright for a target under 2 health.
 * Otherwise it scans six cells on a line through the target and needs two of them empty.
 */
using System;
using UnityEngine;

public class RangeSkillSamurai : RangeSkill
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
        if (IsMyTeam(hitIdentifier))
        {
            return Range.InactiveType.MyTeam;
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

        // 밀쳐질 수 있는지
        if (!IsCanPush(hitIdentifier))
        {
            // This reason covers both a missing Ability and too few empty cells.
            return Range.InactiveType.NotEmptySamurai;
        }

        return Range.InactiveType.Not;
    }

    private bool IsCanPush(Identifier theIdentifier)
    {
        Ability targetAbility = theIdentifier.GetComponent<Ability>();
        if (targetAbility == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }

        // Health of 0 or 1 passes without looking at the board.
        if (targetAbility.CurrentHealth < 2)
        {
            return true;
        }

        if (!CheckCanSkill(theIdentifier))
        {
            return false;
        }

        return true;
    }

    private bool CheckCanSkill(Identifier theIdentifier)
    {
        if (unitManager == null || gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }

        int addNumber = 0;
        // The index difference to the caster picks the scan axis. C# keeps the sign, so -6 still
        // counts as a multiple of 6, while -5 goes to the other branch.
        int tempSubNumber = theIdentifier.MapIndex - identifier.MapIndex;
        int startMapIndex = 0;
        int range = 6;
        // For a multiple of 6, the scan covers six consecutive indexes from the target index minus
        // GetX(target index), for instance 12 to 17 if that start is 12. Otherwise it covers
        // GetX(target), then +6, +12 and so on, six indexes in all.
        if (tempSubNumber % 6 == 0)
        {
            addNumber = 1;
            startMapIndex = theIdentifier.MapIndex - MapManager.GetX(theIdentifier.MapIndex);
        }
        else
        {
            addNumber = 6;
            startMapIndex = MapManager.GetX(theIdentifier.MapIndex);
        }

        int emptyCount = 0;
        for (int i = 0; i < range; ++i)
        {
            if (unitManager.MapIndex.IsEmpty(startMapIndex))
            {
                ++emptyCount;
            }

            // Stops as soon as a second empty cell is counted. Fewer than two across all six cells
            // returns false.
            if (emptyCount == 2)
            {
                return true;
            }

            startMapIndex += addNumber;
        }

        return false;
    }
}
