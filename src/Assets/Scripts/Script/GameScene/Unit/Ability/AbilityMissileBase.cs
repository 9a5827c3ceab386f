/*
 * Starts the unit with no actions, so an attached team mark does not roll, and supplies the
 * explanation text.
 */
using UnityEngine;

public class AbilityMissileBase : Ability
{
	protected override void OnInitActing()
	{
		acting.Clear();
	}

	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityMissileBase_GetExplanationTextType);
	}
}
