/*
 * Gives the unit Attack and Move actions, both at High priority, and supplies its explanation
 * text.
 */
using UnityEngine;

public class AbilityMarineShortMedium02 : Ability
{
	protected override void OnInitActing()
	{
		acting.Clear();

		acting.Add(AbilityActing.ActingType.Attack, AbilityActing.PriorityType.High);
		// Because both actions are High, GetHighPriorityMarks returns the attack mark and then the
		// move mark, in the order they were added.
		acting.Add(AbilityActing.ActingType.Move, AbilityActing.PriorityType.High);
	}

	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityMarineShortMedium02_GetExplanationTextType);
	}
}
