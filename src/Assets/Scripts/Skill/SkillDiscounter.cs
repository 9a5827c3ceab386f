/*
 * Passive skill: SetPassive is called on both normal init and book UI init, so it is marked
 * passive in either place; SetArguments and OnFire do nothing.
 */
using UnityEngine;

//***********************************************************
// SkillDiscounter
// 할인원: 패시브. 등장할 때 손 카드의 마나를 깎는다 (BirthDiscounter).
//***********************************************************
public class SkillDiscounter : Skill
{
	public SkillDiscounter()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.Discounter;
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
		return TextType.SkillDiscounter_GetNameTexType;
	}

	protected override void SetArguments()
	{
	}

	protected override void OnFire()
	{
	}
}
