/*
 * Returns the explanation string stored in TextManager for this ability's TextType entry.
 */
using UnityEngine;

public class AbilityShepherd : Ability
{
	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityShepherd_GetExplanationTextType);
	}
}
