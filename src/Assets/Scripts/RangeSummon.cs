/*
 * Marks the cells where a summon may enter. When GetCoordinates returns a list, the base Range
 * does the marking. When it returns null, each entrance index for the team comes from the map's
 * entrance computer and is tested and marked on or off. An entrance is off only when a unit
 * occupies it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RangeSummon : Range
{
    protected override Identifier.Type GetActiveMark(int mapIndex)
    {
        return Identifier.Type.MarkEntrance;
    }

    protected override Identifier.Type GetInactiveMark(int mapIndex)
    {
        return Identifier.Type.MarkEntranceOff;
    }

    protected override void OnActive()
    {
        IList<Coordinate> entranceCoordinates = GetCoordinates();
        if (entranceCoordinates != null)
        {
            base.OnActive();
            return;
        }

        OnActiveNormal();
    }

    protected void OnActiveNormal()
    {
        IList<int> entranceIndexes = mapManager.TheEnteranceComputer.GetEntranceIndexes(identifier.TheTeam);
        if (entranceIndexes == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        foreach (int tempMapIndex in entranceIndexes)
        {
            // The reason is stored for every entrance, accepted ones included, before its mark is
            // chosen.
            Range.InactiveType inactiveType = CheckInactive(tempMapIndex);
            AddInactiveType(tempMapIndex, inactiveType);

            if (inactiveType != Range.InactiveType.Not)
            {
                // Occupied entrances get MarkEntranceOff and the loop moves on, so each index gets
                // exactly one mark.
                mapManager.TheMapMarker.SetActive(GetInactiveMark(tempMapIndex), tempMapIndex, true);
                continue;
            }

            mapManager.TheMapMarker.SetActive(GetActiveMark(tempMapIndex), tempMapIndex, true);
        }
    }

    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        if (!unitManager.MapIndex.IsEmpty(mapIndex))
        {
            return Range.InactiveType.Unit;
        }

        return Range.InactiveType.Not;
    }
}
