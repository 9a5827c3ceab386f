//***********************************************************
// DamageActionStateID
// 피격 행동(DamageAction)의 상태.
//***********************************************************
public enum DamageActionStateID
{
	Attacked,	// 피격
	Buff,		// 버프가 막음
	Motion,		// 피격 동작
	FireBack,	// 반격
	Die,		// 사망
	Idle,		// 대기
	Finish,		// 종료
}
