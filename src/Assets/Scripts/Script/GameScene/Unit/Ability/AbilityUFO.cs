/*
 * Fills a localized explanation template with this ability's skill energy.
 */
using UnityEngine;

public class AbilityUFO : Ability
{
    public override string GetExplanation()
    {
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityUFO_GetExplanationTextType), SkillEnergy);
    }
}
