/*
 * Returns the explanation TextManager provides for this ability's own TextType key.
 */
using UnityEngine;

public class AbilitySuperRobot : Ability
{
	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilitySuperRobot_GetExplanationTextType);
	}
}
