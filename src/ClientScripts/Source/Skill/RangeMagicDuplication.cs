/*
 * Magic range for placing a duplicate. Usable cells are empty entrance cells of the unit's team,
 * and the whole range turns off when no eligible unit is on the field.
 */
using System.Collections.Generic;

public class RangeMagicDuplication : RangeMagic
{
    protected override bool IsGlobalInactive()
    {
        if (IsCanDuplication() == false)
            return true;

        return false;
    }

    protected override InactiveType CheckInactive(int mapIndex)
    {
        // Set once per activation, so every cell then reports CannotDulication.
        if (globalInactive)
            return InactiveType.CannotDulication;

        if (mapManager.TheEnteranceComputer.IsEntranceIndex(identifier.TheTeam, mapIndex) == false) 
            return InactiveType.NotEntrance;


        if (unitManager.MapIndex.IsEmpty(mapIndex) == false)
            return InactiveType.Unit;
        
        
        return InactiveType.Not;
    }

    /// <summary>
    /// Any Field unit that is neither a leader nor a token counts, whatever its team; an empty
    /// registry gives false.
    /// </summary>
    bool IsCanDuplication()
    {   Dictionary<int, Identifier>.Enumerator it = unitManager.Id.GetIdentifiers();
        while( it.MoveNext())
        {
            Identifier value = it.Current.Value;

            if (value == null)
                continue;

            if (value.TheState != Identifier.State.Field)
                continue;

            if (value.IsLeader())
                continue;

            if (value.IsToken())
                continue;

            return true;
        }

        return false;
    }
}
