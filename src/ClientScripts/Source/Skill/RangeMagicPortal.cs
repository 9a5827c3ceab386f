/*
 * Allows a portal only on a tile with no unit, and only where IsHaveTeam is false for the item
 * identifier found on that tile.
 */
using System.Collections.Generic;

// 포탈: 빈 타일에 포탈 아이템을 놓는다.
public class RangeMagicPortal : RangeMagic
{
    protected override InactiveType CheckInactive(int mapIndex)
    {
        if (unitManager.MapIndex.IsEmpty(mapIndex) == false)
            return InactiveType.Unit;

        if (IsHaveTeam(itemManager.FindIdentifier(mapIndex)))
            return InactiveType.HaveTeamItem;

        return InactiveType.Not;
    }
}
