//***********************************************************
// RotateActionStateID
// 회전 행동(RotateAction)의 상태.
//***********************************************************
public enum RotateActionStateID
{
	Main,		// 회전
	Finish,		// 종료
}
