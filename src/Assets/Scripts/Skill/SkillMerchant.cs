/*
 * Merchant skill with no client-side action: it needs no arguments or managers, and firing only
 * moves the skill to End.
 */
using UnityEngine;

//***********************************************************
// SkillMerchant
// 상인: 카드를 손으로 받는다. 받은 카드는 서버가 보내준다.
//***********************************************************
public class SkillMerchant : Skill
{
	public SkillMerchant()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.Merchant;
	}

	/// <summary>
	/// There is nothing to cache, since OnFire touches no manager.
	/// </summary>
	protected override void OnInit()
	{
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillMerchant_GetNameTexType;
	}

	protected override void SetArguments()
	{
	}

	protected override void OnFire()
	{
		state = Skill.State.End;
	}
}
