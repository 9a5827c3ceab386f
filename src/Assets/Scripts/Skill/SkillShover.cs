using UnityEngine;

//***********************************************************
// SkillShover
// 밀치기: 빈 타일에 밀치기 함정(ItemShover)을 설치한다. 설치 과정은 덫(SkillTrapper)과 같다.
//***********************************************************
public class SkillShover : SkillTrapper
{
	protected override void SetType()
	{
		type = Type.Shover;

		// These are set in SetType together with type, so the trapper steps place an ItemShover
		// with the trapper effect.
		itemType = Identifier.Type.ItemShover;
		effectType = Effect.Type.TrapperSkill;
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillShover_GetNameTexType;
	}
}
