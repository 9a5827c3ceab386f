/*
 * Returns the explanation text TextManager holds under this ability's own TextType key.
 */
using UnityEngine;

public class AbilitySnowWhite : Ability
{
	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilitySnowWhite_GetExplanationTextType);
	}
}
