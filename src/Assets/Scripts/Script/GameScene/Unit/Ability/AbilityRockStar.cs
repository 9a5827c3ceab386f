/*
 * Returns the explanation text TextManager holds under this ability's own TextType key.
 */
using UnityEngine;

public class AbilityRockStar : Ability
{
	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityRockStar_GetExplanationTextType);
	}
}
