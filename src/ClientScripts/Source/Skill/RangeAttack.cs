/*
 * Attack range drawn from the unit's own cell using the ability's attack offsets. A target cell
 * needs an enemy unit that can be attacked, and the attacker must be able to attack. Cells exactly
 * AttackRange away in a straight row or column are full attacks and the rest are half attacks,
 * which need 2 attack points instead of 1.
 */
using System.Collections;
using System.Collections.Generic;

public class RangeAttack : Range
{
    Coordinate coordinateAttacker = new Coordinate();
    Coordinate coordinateDamager = new Coordinate();

    protected override int GetTargetMapIndex()
    {
        return GetPlayerMapIndex();
    }

    protected override IList<Coordinate> GetCoordinates()
    {
        return ability.GetAttackCoordinates();
    }

    protected override Identifier.Type GetActiveMark(int mapIndex)
    {
        
        if (IsHalfAttack(mapIndex))
            return Identifier.Type.MarkAttackHalf;
        
        return Identifier.Type.MarkAttack;
    }

    /// <summary>
    /// Example with AttackRange 2 from (2,2): (4,2) is a full attack, while (3,3) and (3,2) are
    /// half attacks.
    /// </summary>
    private bool IsHalfAttack(int mapIndex)
    {
        if (identifier == null)
            return false;

        coordinateAttacker.SetCoordinate(identifier.MapIndex);
        coordinateDamager.SetCoordinate(mapIndex);

        int dirX = coordinateDamager.X - coordinateAttacker.X;
        int dirY = coordinateDamager.Y - coordinateAttacker.Y;

        dirX = System.Math.Abs(dirX);
        dirY = System.Math.Abs(dirY);

        if (dirX == ability.AttackRange && dirY == 0)
            return false;

        if (dirY == ability.AttackRange && dirX == 0)
            return false;

        return true;
    }
    protected override Identifier.Type GetInactiveMark(int mapIndex)
    {
        if (IsHalfAttack(mapIndex))
            return Identifier.Type.MarkAttackHalfOff;
        return Identifier.Type.MarkAttackOff;
    }
    /// <summary>
    /// Checks run in order and the first failure is the reported reason, so an empty cell reads
    /// NotUnit whatever the attack value.
    /// </summary>
    protected override InactiveType CheckInactive(int currentMapIndex)
    {
        
        Identifier theIdentifier = unitManager.MapIndex.Find(currentMapIndex);
        if (theIdentifier == null)
            return InactiveType.NotUnit;

        if (IsMyTeam(theIdentifier))
            return InactiveType.MyTeam;
        

        if (buffManager.IsCanAttacked(theIdentifier.Id, SelectType.Target) == false)
            return InactiveType.CannotAttacked;

        if (buffManager.IsCanAttack(identifier.Id) == false)
            return InactiveType.CannotAttack;

        if (ability.CurrentAttack < 1)
            return InactiveType.AttackIsZero;

        // With CurrentAttack 1, full cells pass but half cells report AttackIsZero.
        if (ability.CurrentAttack < 2 && IsHalfAttack(currentMapIndex))
            return InactiveType.AttackIsZero;
        
        

        return InactiveType.Not;
    }
}
