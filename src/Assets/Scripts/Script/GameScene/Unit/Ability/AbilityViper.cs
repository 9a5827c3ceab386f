/*
 * Returns the localized explanation text with no values inserted.
 */
using UnityEngine;

public class AbilityViper : Ability
{
    public override string GetExplanation()
    {
        return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityViper_GetExplanationTextType);
    }
}
