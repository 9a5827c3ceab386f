/*
 * A skill whose firing ends at once: OnFire sets the state to End, and OnInit and SetArguments do
 * nothing.
 */
using UnityEngine;

public class SkillRockStar : Skill
{
    public SkillRockStar() { }

    protected override void SetType()
    {
        type = Type.Rockstar;
    }

    protected override void OnInit()
    {
    }

    public override TextType GetNameTexType() { return TextType.SkillRockStar_GetNameTexType; }

    protected override void SetArguments()
    {

    }

    protected override void OnFire()
    {
        state = State.End;
    }
}
