/*
 * First step of an attack action: if the unit has a Skill component, it calls the owner's
 * OnProcessEvent each tick until that returns false, and otherwise it goes straight on. Reason
 * then hands the stored target to the manager and switches to the Attack state.
 */
using UnityEngine;
using System.Collections;

public class AttackActionBeforeState : State<AttackActionStateID, AttackAction, AttackActionStateManager> 
{
	/// <summary>
	/// 하위 상태
	/// </summary>
	private enum SubState
	{
		ActionCheck = 0,
		ProcessEvent,
		Complete
	}
	private SubState subState;
	
	// 자주 쓰이는 변수들 기억하기 위함
	private Identifier idetifierAttacked;		
	private Skill skill;
	
	public AttackActionBeforeState() 
	{
		return;
	}
	
	public override void Init()
	{		
		skill = owner.GetComponent<Skill>();
		return;
	}

	public override void Entering()
	{		
		idetifierAttacked = null;
		subState = SubState.ActionCheck;
		return;
	}

	public override void SetArguments(System.Collections.ArrayList theValues)
	{
		idetifierAttacked = (Identifier)theValues[0];
		return;
	}

	protected override void Reason()
	{
		if (subState == SubState.Complete)
		{
			// The target is queued as an argument before the switch to Attack; the Attack state
			// reads its target from the first argument it is given.
			manager.AddArgument(idetifierAttacked);
			manager.ChangeState(AttackActionStateID.Attack);
		}
		return;
	}

	protected override void Act()
	{
		if (subState == SubState.ActionCheck)
		{
			OnActionCheckSkill();
			return;
		}
		else if (subState == SubState.ProcessEvent)
		{
			OnProcessEvent();
			return;
		}
		return;
	}

	private void OnActionCheckSkill()
	{		
		if(skill == null)
		{
			subState = SubState.Complete;
			return;
		}
		
		subState = SubState.ProcessEvent;
	}

	private void OnProcessEvent()
	{        
        if (owner.OnProcessEvent() == true)
		{
			return;
		}
		subState = SubState.Complete;
	}
} // end public class
