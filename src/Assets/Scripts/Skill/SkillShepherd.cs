using UnityEngine;

//***********************************************************
// SkillShepherd
// 양치기: 대상 유닛을 양(Lamb) 토큰으로 바꾼다. 과정은 미친 과학자와 같다.
//***********************************************************
public class SkillShepherd : SkillMadScientist
{
	/// <summary>
	/// Only the type and name differ. Targeting and the token change come from SkillMadScientist.
	/// </summary>
	protected override void SetType()
	{
		type = Skill.Type.Shepherd;
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillShepherd_GetNameTexType;
	}

	// 양에게는 버프가 없다.
	protected override void OnChangeToken(Identifier theToken)
	{
	}
}
