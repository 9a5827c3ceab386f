//***********************************************************
// MoveActionStateID
// 이동 행동(MoveAction)의 상태.
//***********************************************************
public enum MoveActionStateID
{
	DecideMove,	// 다음 칸 결정
	Forward,	// 전진
	Rotate,		// 회전
	Finish,		// 종료
}
