/*
 * Gives the caster an invisibility buff as soon as the skill fires; if the caster is not on
 * Team.My it also stops OpponentUnitRangeShower, and it ends the skill in the same call.
 */
using UnityEngine;

public class SkillInvisibleMan : Skill
{
	private OpponentUnitRangeShower opponentUnitRangeShower = null; // Init에서 Set.

	public SkillInvisibleMan()
	{
	}

	protected override void SetType()
	{
		type = global::Skill.Type.InvisibleMan;
	}

	protected override void OnInit()
	{
		opponentUnitRangeShower = MonoSingleton<UtilManager>.Instance.FindComponent<OpponentUnitRangeShower>("OpponentUnitRangeShower");
		if (opponentUnitRangeShower == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillInvisibleMan_GetNameTexType;
	}

	protected override void SetArguments()
	{
	}

	protected override void OnFire()
	{
		if (buffManager == null || identifier == null || opponentUnitRangeShower == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// The buff goes on this skill's own game object, with the caster as its source.
		buffManager.Add<BuffInvisibleMan>(identifier, gameObject, true);
		if (identifier.TheTeam != Identifier.Team.My)
		{
			opponentUnitRangeShower.Stop();
		}
		
		state = Skill.State.End;
	}
}
