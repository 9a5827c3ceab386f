/*
 * Decides whether a cell holds a valid Triceratops target: an enemy that is not a leader, has no
 * blocking buff, can be pushed and has somewhere to go. CheckCanSkill looks for that space by
 * testing cells at growing distances on both sides of the target along one axis. It returns true
 * at the first empty cell inside the map.
 */
using System;
using UnityEngine;

public class RangeSkillTriceratops : RangeSkill
{
    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        // 유닛이 존재하지 않는지
        Identifier hitIdentifier = unitManager.MapIndex.Find(mapIndex);
        if (hitIdentifier == null)
        {
            return Range.InactiveType.NotUnit;
        }

        // 자신의 팀인지
        if (IsMyTeam(hitIdentifier))
        {
            return Range.InactiveType.MyTeam;
        }

        // 방장인지
        if (IsLeader(hitIdentifier))
        {
            return Range.InactiveType.Leader;
        }

        // Buff에 걸려있는지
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
        if (!buffManager.IsCanPush(hitIdentifier.Id))
        {
            return Range.InactiveType.BuffNotPush;
        }

        // 밀쳐질 수 있는 공간이 있는지 확인
        if (!CheckCanSkill(hitIdentifier))
        {
            return Range.InactiveType.NotEmptyTriceratops;
        }

        return Range.InactiveType.Not;
    }

    private bool CheckCanSkill(Identifier theIdentifier)
    {
        if (identifier == null || buffManager == null || unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }

        if (!buffManager.IsCanPush(theIdentifier.Id))
        {
            return false;
        }

        int radian = 0;
        int tempSubNumber = theIdentifier.MapIndex - identifier.MapIndex;
        // The ten steps give distances 1, 1, 2, 2, 3, 3, 4, 4, 5, 5 from (i / 2) + 1. Even steps
        // are negated, so the offsets run -1, +1, -2, +2 and so on up to +5.
        for (int i = 0, iMax = 10; i < iMax; ++i)
        {
            radian = (i / 2) + 1;

            int addNumber = 0;
            int tempSubNumber2 = 0;
            // An index difference that is a multiple of 6, sign included, moves along X. Any other
            // difference moves along Y.
            if (tempSubNumber % 6 == 0)
            {
                addNumber = radian;
            }
            else
            {
                tempSubNumber2 = radian;
            }

            if (i % 2 == 0)
            {
                addNumber *= -1;
                tempSubNumber2 *= -1;
            }

            int x = MapManager.GetX(theIdentifier.MapIndex) + addNumber;
            int y = MapManager.GetY(theIdentifier.MapIndex) + tempSubNumber2;

            // Offsets that leave the map are skipped rather than ending the search.
            if (MapManager.IsOutMap(x, y))
            {
                continue;
            }

            int tempMapIndex = MapManager.GetMapIndex(x, y);

            // For example, a target at X=3 on the X axis tests X=2, then X=4, then X=1 and so on.
            // The first empty cell ends the scan with true.
            if (unitManager.MapIndex.IsEmpty(tempMapIndex))
            {
                return true;
            }
        }

        return false;
    }
}
