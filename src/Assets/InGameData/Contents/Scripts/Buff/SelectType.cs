//***********************************************************
// SelectType
// 스킬/마법이 대상을 고르는 방식 (Skill.SelectType, Magic.SelectType, Buff.IsCanAttacked)
//***********************************************************
public enum SelectType
{
	Target = 0,		// 대상 하나를 고른다 (ReceiveActionSkill: 0 이 아니면 대상 지정이 아니다)
	Area,			// 범위
	Confirm,		// 확인 선택
	Skill_1,		// 스킬 선택
}
