/*
 * Gives this ability's explanation by looking up its TextType entry in TextManager.
 */
using UnityEngine;

public class AbilityRobotCar : Ability
{
	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityRobotCar_GetExplanationTextType);
	}
}
