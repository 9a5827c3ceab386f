/*
 * Fills a localized template with the computed Skill01 attack and the skill energy.
 */
using UnityEngine;

public class AbilityWarrior : Ability
{
    public override string GetExplanation()
    {
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityWarrior_GetExplanationTextType), 
                             GetComputeAttack(Weapon.Kind.Skill01), SkillEnergy);
    }
}
