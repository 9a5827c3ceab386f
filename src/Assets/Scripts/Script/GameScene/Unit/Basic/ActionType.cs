//***********************************************************
// ActionType
// 유닛 행동(Action)의 종류. Damage 만 바로 실행되고 나머지는 예약된다 (ActionManager.DoAction).
//***********************************************************
public enum ActionType
{
	None,
	Move,
	Attack,
	Damage,
	Die,
	Rotate,
	Skill,
}
