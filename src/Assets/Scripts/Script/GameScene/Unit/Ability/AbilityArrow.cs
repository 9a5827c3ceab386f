/*
 * Returns the explanation text that TextManager holds under this ability's own TextType key.
 */
using UnityEngine;

public class AbilityArrow : Ability
{
	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityArrow_GetExplanationTextType);
	}
}
