/*
 * Returns the explanation TextManager provides for this ability's own TextType key.
 */
using UnityEngine;

public class AbilitySealer : Ability
{
	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilitySealer_GetExplanationTextType);
	}
}
