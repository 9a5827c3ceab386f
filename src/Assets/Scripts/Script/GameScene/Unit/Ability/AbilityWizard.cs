/// <summary>
/// Fills a localized template with the computed Skill01 attack and the skill energy.
/// </summary>
public class AbilityWizard : Ability
{
    public override string GetExplanation()
    {
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityWizard_GetExplanationTextType), 
                             GetComputeAttack(Weapon.Kind.Skill01), SkillEnergy);
    }
}
