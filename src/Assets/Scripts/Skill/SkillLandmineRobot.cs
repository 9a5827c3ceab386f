/*
 * Summons a landmine item on the target cell for the caster's team, hides its opposite-team mark
 * and ends the skill in one call.
 */
using UnityEngine;

public class SkillLandmineRobot : Skill
{
	private Identifier identifierTarget = null; // FetArgument에서 Get.

	public SkillLandmineRobot()
	{
	}

	protected override void SetType()
	{
		type = global::Skill.Type.LandmineRobot;
	}

	protected override void OnInit()
	{
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillLandmineRobot_GetNameTexType;
	}

	protected override void SetArguments()
	{
		identifierTarget = (Identifier)GetArgument(1);
		if (identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void OnFire()
	{
		if (itemManager == null ||
			identifierTarget == null ||
			identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		// 아이템 소환.
		Item item = itemManager.Create(Identifier.Type.ItemLandmineRobot, identifierTarget.MapIndex, identifier.TheTeam, identifier.Id);
		if (item == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		Skill.SetInactiveOppositeItemTeamMark(item.gameObject, identifier.TheTeam);
		state = Skill.State.End;
	}
}
