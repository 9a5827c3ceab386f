/*
 * Empties the action list in both OnInitActing and StartActing, which stops the team mark rolling
 * when a Roll is attached, and supplies the explanation text.
 */
using UnityEngine;

public class AbilityLeaderAlliance : Ability
{
	public override void StartActing()
	{
		acting.Clear();
	}

	protected override void OnInitActing()
	{
		acting.Clear();
	}

	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityLeaderAlliance_GetExplanationTextType);
	}
}
