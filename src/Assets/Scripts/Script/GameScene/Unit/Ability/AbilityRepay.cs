/*
 * Returns the explanation TextManager provides for this ability's own TextType key.
 */
using UnityEngine;

public class AbilityRepay : Ability
{
	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityRepay_GetExplanationTextType);
	}
}
