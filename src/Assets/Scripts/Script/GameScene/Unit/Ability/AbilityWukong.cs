/*
 * Formats the localized explanation with the computed Skill01 attack and this ability's skill
 * energy.
 */
using UnityEngine;

public class AbilityWukong : Ability
{
    public override string GetExplanation()
    {
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityWukong_GetExplanationTextType), 
                             GetComputeAttack(Weapon.Kind.Skill01), SkillEnergy);
    }
}
