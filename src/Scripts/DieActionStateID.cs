//***********************************************************
// DieActionStateID
// 사망 행동(DieAction)의 상태.
//***********************************************************
public enum DieActionStateID
{
	Death,		// 사망 연출
	DeathAfter,	// 사망 후 처리 (Death 컴포넌트, 아이템)
	Finish,		// 종료
}
