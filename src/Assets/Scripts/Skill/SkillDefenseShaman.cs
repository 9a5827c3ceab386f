using UnityEngine;

//***********************************************************
// SkillDefenseShaman
// 방어 주술사: 빈 타일에 방어 토템(DefenseTotem)을 세운다. 소환 과정은 공격 주술사와 같다.
//***********************************************************
public class SkillDefenseShaman : SkillOffenseShaman
{
	/// <summary>
	/// Only the type and name text differ; the summoning steps come from SkillOffenseShaman.
	/// </summary>
	protected override void SetType()
	{
		type = Type.DefenseShaman;
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillDefenseShaman_GetNameTexType;
	}
}
