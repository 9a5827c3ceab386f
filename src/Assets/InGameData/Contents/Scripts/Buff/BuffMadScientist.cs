/*
 * Gives the MadScientist buff type its explanation text; init, argument setup and firing are all
 * empty, so it only marks a unit with this type.
 */
using UnityEngine;

public class BuffMadScientist : Buff
{
    public BuffMadScientist() : base() { }

    protected override void SetType()
    {
        type = Type.MadScientist;
    }

    protected override void OnInit()
    {

    }

    protected override void SetArguments()
    {

    }

    public override string GetExplanation()
    {
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffMadScientist_GetExplanation));
    }

    protected override void OnFire()
    {

    }
}
