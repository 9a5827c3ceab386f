/*
 * Passive skill with no arguments or fire action; SetPassive runs on both normal and book UI init
 * so it is marked passive in either context.
 */
using UnityEngine;

//***********************************************************
// SkillFatty
// 뚱보: 패시브. 공격하면 과자 아이템을 떨어뜨린다 (WeaponFatty, ItemFatty).
//***********************************************************
public class SkillFatty : Skill
{
	public SkillFatty()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.Fatty;
	}

	protected override void OnInit()
	{
		SetPassive();
	}

	protected override void OnInitBookUI(Ability theAbility)
	{
		SetPassive();
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillFatty_GetNameTexType;
	}

	protected override void SetArguments()
	{
	}

	protected override void OnFire()
	{
	}
}
