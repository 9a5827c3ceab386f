/*
 * Picks opposing non-leader units that can be pulled. The target must have no IceQueen or hiding
 * buff, must not be immune to pushing, and the tile right beside the magnet on the target's side
 * must be free. Checks run in order, and the first failure sets the InactiveType.
 */
using System;
using UnityEngine;

public class RangeSkillMagnet : RangeSkill
{
    // 상대 유닛을 자석 바로 옆으로 끌어온다.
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

        // 방장인지
        if (IsLeader(hitIdentifier))
        {
            return Range.InactiveType.Leader;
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

        // 밀쳐질 수 있는 상태인지
        if (!buffManager.IsCanPush(hitIdentifier.Id))
        {
            return Range.InactiveType.BuffNotPush;
        }

        // 자석 바로 옆이 비어 있는지
        if (!IsEmptyNextMagnet(hitIdentifier))
        {
            return Range.InactiveType.NotEmptyMagnet;
        }

        return Range.InactiveType.Not;
    }

    // 대상 쪽으로 자석 바로 옆 타일이 비어 있는지 (대상이 이미 옆에 있으면 끌어올 필요가 없다).
    private bool IsEmptyNextMagnet(Identifier theIdentifier)
    {
        // Steps one tile from the magnet toward the target along the axis they share. Example:
        // magnet at (2,1) and target at (2,4) give Math.Sign(3) = 1, so y becomes 2 and tile (2,2)
        // must be empty.
        int x = MapManager.GetX(identifier.MapIndex);
        int y = MapManager.GetY(identifier.MapIndex);
        int targetX = MapManager.GetX(theIdentifier.MapIndex);
        int targetY = MapManager.GetY(theIdentifier.MapIndex);

        if (x == targetX)
        {
            y += Math.Sign(targetY - y);
        }
        else if (y == targetY)
        {
            x += Math.Sign(targetX - x);
        }
        else
        {
            // A target on neither the magnet's row nor its column cannot be pulled in a straight
            // line, so it fails.
            return false;
        }

        if (MapManager.IsOutMap(x, y))
        {
            return false;
        }

        return unitManager.MapIndex.IsEmpty(MapManager.GetMapIndex(x, y));
    }
}
