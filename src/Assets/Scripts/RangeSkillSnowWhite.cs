/*
 * Enables the SnowWhite skill only when its explosion area around the target cell has at least one
 * cell without a unit. The mapIndex argument is not used, so every cell gets the same answer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RangeSkillSnowWhite : RangeSkill
{
    private const int Direction = 1;

    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        if (!IsEmptyMapIndex())
        {
            return Range.InactiveType.NotEmptySamurai;
        }

        return Range.InactiveType.Not;
    }

    private bool IsEmptyMapIndex()
    {
        IList<Coordinate> explosionCoordinates = ability.GetSkillExplosionCoordinates();
        if (explosionCoordinates == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }

        // The shared coordinate field is moved to the target cell, so each explosion offset below
        // is added to it.
        coordinate.SetCoordinate(GetTargetMapIndex());

        foreach (Coordinate explosionCoordinate in explosionCoordinates)
        {
            if (MapManager.IsOutMap(explosionCoordinate.PlusX(coordinate.X), explosionCoordinate.PlusY(coordinate.Y)))
            {
                continue;
            }

            int theMapIndex = explosionCoordinate.PlusMapIndex(coordinate);
            // The cell at the caster's index plus 1 is skipped and can never make the area count
            // as free.
            if (theMapIndex == (identifier.MapIndex + 1))
            {
                continue;
            }

            Identifier matchIdentifier = unitManager.MapIndex.Find(theMapIndex);
            if (matchIdentifier == null)
            {
                return true;
            }
        }

        return false;
    }
}
