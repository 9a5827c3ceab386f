/*
 * Resets the action list to a single Low-priority Skill in both OnInitActing and StartActing,
 * which replaces any actions already there, and supplies the explanation text from TextManager.
 */
using UnityEngine;

public class AbilityPirateCannon : Ability
{
	public override void StartActing()
	{
		acting.Clear();

		acting.Add(AbilityActing.ActingType.Skill, AbilityActing.PriorityType.Low);
	}

	protected override void OnInitActing()
	{
		acting.Clear();

		acting.Add(AbilityActing.ActingType.Skill, AbilityActing.PriorityType.Low);
	}

	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityPirateCannon_GetExplanationTextType);
	}
}
