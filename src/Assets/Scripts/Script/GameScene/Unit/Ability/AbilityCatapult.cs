/*
 * Sets the unit's actions to Move and Skill and supplies its explanation text from TextManager.
 */
using UnityEngine;

public class AbilityCatapult : Ability
{
	protected override void OnInitActing()
	{
		acting.Clear();

		acting.Add(AbilityActing.ActingType.Move, AbilityActing.PriorityType.High);
		// At Low, the Skill mark stays out of GetHighPriorityMarks until
		// ToggleSkillAndAttackPriority(true) raises it to High.
		acting.Add(AbilityActing.ActingType.Skill, AbilityActing.PriorityType.Low);
	}

	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityCatapult_GetExplanationTextType);
	}
}
