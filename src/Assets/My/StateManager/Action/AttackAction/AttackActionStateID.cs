//***********************************************************
// AttackActionStateID
// 공격 행동(AttackAction)의 상태.
//***********************************************************
public enum AttackActionStateID
{
	Before,		// 공격 전 (회전, 준비)
	Attack,		// 공격
	Die,		// 공격 중 사망
	Finish,		// 종료
}
