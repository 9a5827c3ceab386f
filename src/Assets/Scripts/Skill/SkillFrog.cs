using UnityEngine;

//***********************************************************
// SkillFrog
// 개구리 (미친 과학자가 바꾼 토큰): 패시브.
// 남은 턴(Live)이 다하면 개구리는 죽고 원래 유닛이 돌아온다 (DeathFrog).
// 만들어진 턴(상대 팀 턴)부터 2턴: 개구리 팀의 턴을 한 번 지나 돌아온다 (ResumeSuspends 와 같다).
//***********************************************************
public class SkillFrog : Skill
{
	private const int MaxLive = 2;

	/// <summary>
	/// Counts down by one per OnActionTurn and stops at 0. Starting from 2, the frog dies on the
	/// first passive check after two turn calls.
	/// </summary>
	private int live = MaxLive;
	private ActionManager actionManager;

	public int Live
	{
		// Set-only; DieRemainTurn reports the value.
		set { live = value; }
	}

	public SkillFrog()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.Frog;
	}

	protected override void OnInit()
	{
		actionManager = GetComponent<ActionManager>();
		if (actionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		live = MaxLive;
		SetPassive();
	}

	protected override void OnInitBookUI(Ability theAbility)
	{
		SetPassive();
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillFrog_GetNameTexType;
	}

	protected override void SetArguments()
	{
	}

	protected override void OnFire()
	{
	}

	protected override void OnActionTurn()
	{
		if (live > 0)
		{
			--live;
		}
	}

	protected override void OnActionPassive()
	{
		// Waits until live reaches 0, and never starts Die on a unit that is already dying or off
		// the field.
		if (live > 0 || actionManager == null || identifier == null)
		{
			return;
		}

		if (identifier.TheState != Identifier.State.Field)
		{
			return;
		}

		if (actionManager.IsAction(ActionType.Die))
		{
			return;
		}

		// 개구리가 풀린다.
		actionManager.DoAction(ActionType.Die);
	}

	public override int DieRemainTurn()
	{
		return live;
	}
}
