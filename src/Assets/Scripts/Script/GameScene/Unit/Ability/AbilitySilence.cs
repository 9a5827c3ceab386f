/*
 * Returns the explanation text TextManager holds under this ability's own TextType key.
 */
using UnityEngine;

public class AbilitySilence : Ability
{
	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilitySilence_GetExplanationTextType);
	}
}
