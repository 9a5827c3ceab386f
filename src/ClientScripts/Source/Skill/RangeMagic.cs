/*
 * Magic range drawn around the unit's own cell from the ability's magic offsets, with one mark
 * type for each verdict.
 */
using System.Collections;
using System.Collections.Generic;

public class RangeMagic : Range
{
    protected override int GetTargetMapIndex()
    {
        return GetPlayerMapIndex();
    }

    protected override IList<Coordinate> GetCoordinates()
    {
        return ability.GetMagicCoordinates();
    }

    protected override Identifier.Type GetActiveMark(int mapIndex)
    {
        return Identifier.Type.MarkMagic;
    }

    protected override Identifier.Type GetInactiveMark(int mapIndex)
    {
        return Identifier.Type.MarkMagicOff;
    }

    /// <summary>
    /// A cell is usable only when it holds a unit from another team that can be targeted; the first
    /// failing check is the reported reason.
    /// </summary>
    protected override InactiveType CheckInactive(int mapIndex)
    {
        Identifier theIdentifier = unitManager.MapIndex.Find(mapIndex);
        if (theIdentifier == null)
            return InactiveType.NotUnit;

        if (IsMyTeam(theIdentifier))
            return InactiveType.MyTeam;

        if( buffManager.IsCanAttacked(theIdentifier.Id, SelectType.Target) == false )
            return InactiveType.CannotAttacked;
        
        return InactiveType.Not;
    }
}
