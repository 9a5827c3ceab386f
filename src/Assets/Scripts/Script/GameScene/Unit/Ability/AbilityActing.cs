using System.Collections.Generic;

//***********************************************************
// AbilityActing
//  유닛이 이번 턴에 할 수 있는 행동(액팅)과 그 우선 순위.
//  Ability 가 하나씩 가진다. (Ability.Acting)
//  High 인 행동의 범위 마크가 먼저 표시된다. (AimerRangeManager.Active)
//  행동이 남아 있으면 팀 마크(Roll)가 돈다.
//***********************************************************
public class AbilityActing
{
	//***********************************************************
	// Enums
	//***********************************************************

	// 행동 종류.
	public enum ActingType
	{
		Attack,	// 공격.
		Move,	// 이동.
		Skill,	// 스킬.
		Summon,	// 소환. (손에 있는 카드)
	}

	// 우선 순위.
	public enum PriorityType
	{
		High,	// 범위 마크를 표시한다.
		Low,	// 범위 마크를 표시하지 않는다.
	}

	// 행동 하나.
	private class Info
	{
		public ActingType type;
		public PriorityType priorityType;

		public Info(ActingType theType, PriorityType thePriorityType)
		{
			type = theType;
			priorityType = thePriorityType;
		}
	}

	//***********************************************************
	// Fields
	//***********************************************************

	private List<Info> infos = new List<Info>();

	// 팀 마크 회전.
	private Roll roll;

	//***********************************************************
	// Properties
	//***********************************************************

	public Roll TheRoll
	{
		set
		{
			roll = value;
			UpdateRoll();
		}
	}

	//***********************************************************
	// Functions
	//***********************************************************

	// 행동을 추가한다. 이미 있으면 우선 순위만 바꾼다.
	public void Add(ActingType type, PriorityType priorityType)
	{
		Info info = Find(type);
		if (info != null)
		{
			info.priorityType = priorityType;
			return;
		}

		infos.Add(new Info(type, priorityType));
		UpdateRoll();
	}

	// 행동을 뺀다.
	public void Remove(ActingType type)
	{
		infos.RemoveAll(x => x.type == type);
		UpdateRoll();
	}

	// 모든 행동을 뺀다.
	public void Clear()
	{
		infos.Clear();
		UpdateRoll();
	}

	// 행동의 우선 순위를 바꾼다.
	public void ChangePriorityType(ActingType type, PriorityType priorityType)
	{
		Info info = Find(type);
		if (info == null)
		{
			return;
		}

		info.priorityType = priorityType;
	}

	public bool IsActingType(ActingType type)
	{
		return Find(type) != null;
	}

	public bool IsEmpty()
	{
		return infos.Count == 0;
	}

	// 우선 순위가 높은 행동의 범위 마크들을 얻는다.
	public void GetHighPriorityMarks(ref List<Identifier.Type> marks)
	{
		if (marks == null)
		{
			marks = new List<Identifier.Type>();
		}

		marks.Clear();

		foreach (Info info in infos)
		{
			if (info.priorityType != PriorityType.High)
			{
				continue;
			}

			marks.Add(GetMark(info.type));
		}
	}

	// 스킬과 공격의 우선 순위를 맞바꾼다. (스킬 버튼)
	public void ToggleSkillAndAttackPriority(bool skill)
	{
		if (skill)
		{
			if (IsActingType(ActingType.Skill) == false)
			{
				return;
			}

			ChangePriorityType(ActingType.Skill, PriorityType.High);
			ChangePriorityType(ActingType.Attack, PriorityType.Low);
		}
		else
		{
			ChangePriorityType(ActingType.Skill, PriorityType.Low);
			ChangePriorityType(ActingType.Attack, PriorityType.High);
		}
	}

	private Info Find(ActingType type)
	{
		return infos.Find(x => x.type == type);
	}

	private Identifier.Type GetMark(ActingType type)
	{
		switch (type)
		{
		case ActingType.Attack:
			return Identifier.Type.MarkAttack;
		case ActingType.Move:
			return Identifier.Type.MarkMove;
		case ActingType.Skill:
			return Identifier.Type.MarkSkill;
		case ActingType.Summon:
			return Identifier.Type.MarkEntrance;
		}

		return Identifier.Type.None;
	}

	// 할 행동이 남아 있으면 팀 마크를 돌린다.
	private void UpdateRoll()
	{
		if (roll == null)
		{
			return;
		}

		roll.TheRolling = !IsEmpty();
	}
}
