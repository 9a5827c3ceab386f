/*
 * Returns the explanation string stored in TextManager for this ability's TextType entry.
 */
using UnityEngine;

public class AbilityRelocation : Ability
{
	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityRelocation_GetExplanationTextType);
	}
}
