/*
 * Explains the turret ability by filling a localized template with its first stored value. Both
 * starting to act and resetting the acting list queue a single low-priority skill step.
 */
using System;

public class AbilityTurret : Ability
{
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

    public override string GetExplanation()
    {
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityTurret_GetExplanationTextType), GetValue((int)ValueType.Damage));
    }

    private enum ValueType
    {
        Damage,
    }
}
