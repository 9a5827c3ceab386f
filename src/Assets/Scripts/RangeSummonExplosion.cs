/*
 * Handles an explosive summon chosen in two clicks, tracked in targetMapIndex, where -1 means
 * nothing is chosen. Clicking an entrance selects it, and clicking the explosion mark on the
 * selected cell returns Summon. Clicking the explosion mark anywhere else moves the selection, and
 * any other mark clears it. Only the selected entrance is marked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RangeSummonExplosion : Range
{
    protected override Identifier.Type GetActiveMark(int mapIndex)
    {
        return Identifier.Type.MarkEntranceExplosion;
    }

    protected override void OnInit()
    {
        // Clearing first leaves these two marks as the only handled types.
        clickMethods.Clear();
        clickMethods.Add(Identifier.Type.MarkEntrance, OnClickMarkEntrance);
        clickMethods.Add(Identifier.Type.MarkEntranceExplosion, OnClickMarkEntranceExplosion);
    }

    protected override bool IsActive()
    {
        if(targetMapIndex == -1)
        {
            return false;
        }

        return true;
    }

    public override bool IsSkip(int selectMapIndex, int mapIndex)
    {
        // Every index other than the selected one is skipped, so only the selected entrance gets a
        // mark.
        if(mapIndex != selectMapIndex)
        {
            return true;
        }

        return false;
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
            if (IsSkip(targetMapIndex, tempMapIndex))
            {
                continue;
            }

            mapManager.TheMapMarker.SetActive(GetActiveMark(tempMapIndex), tempMapIndex, true);
        }
    }

    public override Conduct.Type Click(Identifier.Type markType, int mapIndex)
    {
        if(clickMethods.ContainsKey(markType))
        {
            return clickMethods[markType](mapIndex);
        }

        // An unhandled mark type cancels the current selection.
        targetMapIndex = -1;

        return Conduct.Type.None;
    }

    protected Conduct.Type OnClickMarkEntrance(int mapIndex)
    {
        targetMapIndex = mapIndex;

        return Conduct.Type.None;
    }

    protected Conduct.Type OnClickMarkEntranceExplosion(int mapIndex)
    {
        // A second click on the same cell confirms. For example, selecting 20 and then clicking 20
        // again returns Summon.
        if(targetMapIndex == mapIndex)
        {
            return Conduct.Type.Summon;
        }

        targetMapIndex = mapIndex;

        return Conduct.Type.None;
    }
}
