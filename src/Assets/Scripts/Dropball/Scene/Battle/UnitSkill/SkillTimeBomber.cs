/*
 * Places a time-bomb item on the target unit's cell for the caster's team, then ends at once.
 * SetArguments takes the target from argument 1. OnFire creates the item with the caster's team
 * and id, hides the opposing team's mark on it and ends.
 */
using System; // DLL System
using System.Collections.Generic; // DLL System.Collections.Generic
using UnityEngine;

public class SkillTimeBomber : Skill
{
    // Component
    private Identifier identifierTarget;

    public SkillTimeBomber()
    {
    }

    protected override void SetType()
    {
        type = Type.TimeBomber;
    }

    protected override void OnInit()
    {}

    public override TextType GetNameTexType()
    {
        return TextType.SkillTimeBomber_GetNameTexType;
    }

    protected override void SetArguments()
    {
        identifierTarget = (Identifier)GetArgument(1);
        if (identifierTarget == null) { CLog.Instance.ErrorLog(); return; }
    }

    protected override void OnFire()
    {
        // Any missing part logs and returns without ending the skill.
        if (itemManager == null || identifierTarget == null || identifier == null)
        { CLog.Instance.ErrorLog(1); return; }

        Item item = itemManager.Create(
            Identifier.Type.ItemTimeBomber,
            identifierTarget.MapIndex,
            identifier.TheTeam,
            identifier.Id);
        if (item == null) { CLog.Instance.ErrorLog(2); return; }

        Skill.SetInactiveOppositeItemTeamMark(item.gameObject, identifier.TheTeam);

        state = State.End;
    }
}
