/*
 * Sets Attack and Move, both at High priority, and supplies the explanation text.
 */
using UnityEngine;

public class AbilityFrog : Ability
{
	/// <summary>
	/// This empty override does not call the base StartActing, so nothing runs here.
	/// </summary>
	public override void StartActing()
	{
	}

	protected override void OnInitActing()
	{
		acting.Clear();

		acting.Add(AbilityActing.ActingType.Attack, AbilityActing.PriorityType.High);
		acting.Add(AbilityActing.ActingType.Move, AbilityActing.PriorityType.High);
	}

	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityFrog_GetExplanationTextType);
	}
}
