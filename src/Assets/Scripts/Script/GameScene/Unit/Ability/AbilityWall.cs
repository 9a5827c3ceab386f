/*
 * Lets only same-team units pass, using the team read from the unit's identifier at init. Starting
 * to act and resetting the acting list both queue one low-priority skill step.
 */
using UnityEngine;

public class AbilityWall : Ability
{
    private Identifier.Team team;
    protected override void OnInit()
    {
        Identifier identifier = GetComponent<Identifier>();

        if (null == identifier)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        team = identifier.TheTeam;
    }

    public override void StartActing()
    {
        acting.Clear();

        acting.Add(AbilityActing.ActingType.Skill, AbilityActing.PriorityType.Low);
    }


    protected override void OnInitActing()
    {
        acting.Clear();

        acting.Add(AbilityActing.ActingType.Skill, AbilityActing.PriorityType.Low);
    }

    /// <summary>
    /// Returns true only on a team match; if no identifier was found at init, team keeps the enum's
    /// default value.
    /// </summary>
    public override bool IsPassObject(Identifier.Team theTeam)
    {
        if (theTeam != team)
        {
            return false;
        }

        return true;
    }

    public override string GetExplanation()
    {
        return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityWall_GetExplanationTextType);
    }

}
