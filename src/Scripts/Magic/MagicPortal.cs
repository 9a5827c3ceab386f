/*
 * Places two portal items for the caster's team at the map cells of two chosen identifiers, each
 * given the other's cell, and ends at once. OnInit looks up the item, unit and user managers;
 * SetArguments reads both identifiers from the argument list; OnFire creates one portal per cell,
 * sets its team and target cell, and hides the opposite team's mark, all within a single call.
 */
using UnityEngine;

public class MagicPortal : Magic
{
    Identifier identifierFirst, identifierSecond;
    ItemManager itemManager;
    UserManager userManager;

    // -------------------------------------------------- constructor and destructor

    public MagicPortal()
    { }

    // -------------------------------------------------- Magic

    protected override void SetType()
    {
        type = Magic.Type.Portal;
    }

    protected override void OnInit()
    {
        itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>(nameof(ItemManager));
        if(itemManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // This assigns the inherited unitManager field from the scene lookup.
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>(nameof(UnitManager));
        if(unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>(nameof(UserManager));
        if(userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    protected override void SetArguments()
    {
        identifierFirst = (Identifier)GetArgument((int)ArgumentIndex.First);
        if(identifierFirst == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        identifierSecond = (Identifier)GetArgument((int)ArgumentIndex.Second);
        if(identifierSecond == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    protected override void OnFire()
    {
        if(itemManager     == null ||
           identifierFirst  == null ||
           identifierSecond == null)
        {
            End();
            return;
        }

        int[]        portal_index = new int[2];
        portal_index[0]           = identifierFirst.MapIndex;
        portal_index[1]           = identifierSecond.MapIndex;

        for(int i = 0; i < portal_index.Length; i++)
        {
            ItemPortal itemPortal = itemManager.Create(
                Identifier.Type.ItemPortal,
                portal_index[i],
                identifier.TheTeam,
                -1
            ) as ItemPortal;
            if(itemPortal == null)
            {
                // A failed Create ends the spell immediately; a first portal already created stays
                // in place.
                MonoSingleton<CLog>.Instance.ErrorLog(1);
                End();
                return;
            }

            itemPortal.TheTeam = identifier.TheTeam;
            // Sets MapIndex to the cell that differs from this portal's own: with cells 5 and 9
            // the portal at 5 gets 9 and the portal at 9 gets 5. If both cells match, every pass
            // is skipped and MapIndex keeps what Create gave it.
            for(int j = 0; j < portal_index.Length; j++)
            {
                if(portal_index[j] == portal_index[i])
                {
                    continue;
                }
                itemPortal.MapIndex = portal_index[j];
            }

            Identifier portalIdentifier = itemPortal.GetComponent<Identifier>();
            if(portalIdentifier == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                // A portal without an Identifier is logged and skips only its type and team-mark
                // steps; the loop goes on to the other cell.
                continue;
            }

            portalIdentifier.TheType = Identifier.Type.ItemPortal;

            Skill.SetInactiveOppositeItemTeamMark(itemPortal.gameObject, identifier.TheTeam);
        }

        End();
    }

    // -------------------------------------------------- other

    private enum ArgumentIndex
    {
        First,
        Second,
    }
}
