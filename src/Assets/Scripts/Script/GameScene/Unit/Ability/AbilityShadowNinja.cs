/*
 * Returns the explanation text TextManager holds under this ability's own TextType key.
 */
using UnityEngine;

public class AbilityShadowNinja : Ability
{
	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityShadowNinja_GetExplanationTextType);
	}
}
