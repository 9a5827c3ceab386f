/*
 * Returns the localized explanation text with no values inserted.
 */
using UnityEngine;

public class AbilityZatoichi : Ability
{


    public override string GetExplanation()
    {
        return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityZatoichi_GetExplanationTextType);
    }
}
