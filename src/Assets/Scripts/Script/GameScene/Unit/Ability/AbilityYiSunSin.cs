/// <summary>
/// Fills a localized explanation template with this ability's skill energy only.
/// </summary>
public class AbilityYiSunSin : Ability
{
    public override string GetExplanation()
    {
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityYiSunSin_GetExplanationTextType), SkillEnergy);
    }
}
