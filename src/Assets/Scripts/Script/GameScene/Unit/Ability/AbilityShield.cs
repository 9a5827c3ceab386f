/*
 * Gives this ability's explanation by looking up its TextType entry in TextManager.
 */
using UnityEngine;

public class AbilityShield : Ability
{
	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityShield_GetExplanationTextType);
	}
}
