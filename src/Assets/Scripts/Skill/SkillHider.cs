/*
 * Places an ItemHider on the map index of the target tile from argument slot 1, owned by the
 * caster's team and id, then ends the skill.
 */
using UnityEngine;

//***********************************************************
// SkillHider
// 하이더: 빈 타일에 은신 아이템(ItemHider)을 놓는다.
//***********************************************************
public class SkillHider : Skill
{
	private Identifier identifierTarget;

	public SkillHider()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.Hider;
	}

	protected override void OnInit()
	{
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillHider_GetNameTexType;
	}

	protected override void SetArguments()
	{
		// 0: 대상 맵 인덱스, 1: 대상 타일.
		identifierTarget = (Identifier)GetArgument(1);
		if (identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void OnFire()
	{
		if (itemManager == null || identifierTarget == null || identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// 아이템 설치.
		Item item = itemManager.Create(Identifier.Type.ItemHider, identifierTarget.MapIndex, identifier.TheTeam, identifier.Id);
		if (item == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		// The caster's team is passed so the item's team marker for the other team is set
		// inactive.
		Skill.SetInactiveOppositeItemTeamMark(item.gameObject, identifier.TheTeam);
		state = Skill.State.End;
	}
}
