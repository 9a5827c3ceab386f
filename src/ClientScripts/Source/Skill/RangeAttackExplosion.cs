/*
 * Two-step area attack. Clicking an attack mark stores that cell as targetMapIndex, and Active
 * then draws explosion marks around it; nothing is drawn while no target is set. Clicking the same
 * explosion cell again returns Attack, clicking a different one moves the target, and any other
 * mark clears it.
 */
using System.Collections;
using System.Collections.Generic;

public class RangeAttackExplosion : Range
{
    protected override int GetTargetMapIndex()
    {
        return targetMapIndex;
    }

    protected override IList<Coordinate> GetCoordinates()
    {
        return ability.GetAttackExplosionCoordinates();
    }

    protected override Identifier.Type GetActiveMark(int mapIndex)
    {
        return Identifier.Type.MarkAttackExplosion;
    }

    protected override Identifier.Type GetInactiveMark(int mapIndex)
    {
        return Identifier.Type.MarkAttackExplosionOff;
    }

    protected override void OnInit()
    {
        // Cleared first because Dictionary.Add throws on a duplicate key if Init runs again.
        clickMethods.Clear();
        clickMethods.Add(Identifier.Type.MarkAttack, OnClickMarkAttack);
        clickMethods.Add(Identifier.Type.MarkAttackHalf, OnClickMarkAttack);
        clickMethods.Add(Identifier.Type.MarkAttackExplosion, OnClickMarkAttackExplosion);
    }

    protected override bool IsActive()
    {
        if (targetMapIndex == -1)
            return false;

        return true;
    }

    /// <summary>
    /// Only the target cell is checked here: it must hold a unit that is on another team and can be
    /// attacked.
    /// </summary>
    protected override InactiveType CheckInactive(int mapIndex)
    {
        Identifier theIdentifier = unitManager.MapIndex.Find(mapIndex);
        
        if (theIdentifier == null)
            return InactiveType.NotUnit;
        
        if (IsMyTeam(theIdentifier))
            return InactiveType.MyTeam;
        
        if (buffManager.IsCanAttacked(theIdentifier.Id, SelectType.Target) == false)
            return InactiveType.CannotAttacked;
        
        return InactiveType.Not;
    }

    public override Conduct.Type Click(Identifier.Type markType, int mapIndex)
    {
        if (clickMethods.ContainsKey(markType))
        {
            return clickMethods[markType](mapIndex);
        }

        targetMapIndex = -1;

        return Conduct.Type.None;
    }

    protected Conduct.Type OnClickMarkAttack(int mapIndex)
    {
        targetMapIndex = mapIndex;

        return Conduct.Type.None;
    }

    /// <summary>
    /// Example: with target 12, clicking the explosion mark on 12 returns Attack, while clicking it
    /// on 13 moves the target to 13 and returns None.
    /// </summary>
    protected Conduct.Type OnClickMarkAttackExplosion(int mapIndex)
    {
        if (targetMapIndex == mapIndex)
            return Conduct.Type.Attack;

        targetMapIndex = mapIndex;

        return Conduct.Type.None;
    }
}
