/*
 * Gives the unit a single Skill action at Low priority, so it shows no range mark, and supplies
 * its explanation text.
 */
using UnityEngine;

public class AbilityBarracks : Ability
{
	protected override void OnInitActing()
	{
		acting.Clear();

		acting.Add(AbilityActing.ActingType.Skill, AbilityActing.PriorityType.Low);
	}

	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityBarracks_GetExplanationTextType);
	}
}
