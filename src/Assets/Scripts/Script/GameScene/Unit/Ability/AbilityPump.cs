/*
 * Starts the unit with no actions, so an attached team mark does not roll, and supplies the
 * explanation text.
 */
using UnityEngine;

public class AbilityPump : Ability
{
	protected override void OnInitActing()
	{
		acting.Clear();
	}

	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityPump_GetExplanationTextType);
	}
}
