/*
 * Handles a unit dying after its attack: on its first step it asks the unit's ActionManager to run
 * the Die action, and Reason then moves to Finish. Missing components are logged but still lead to
 * Finish, so the attack action reaches its end.
 */
using UnityEngine;
using System.Collections;

public class AttackActionDieState : State<AttackActionStateID, AttackAction, AttackActionStateManager> 
{
	/// <summary>
	/// 하위 상태
	/// </summary>
	private enum SubState
	{
		ActionDie = 0,
		/// <summary>
		/// Value 100 keeps the completion value apart from the work step, as in the other attack
		/// states.
		/// </summary>
		CompleteFinish = 100
	}
	private SubState subState;

	// 자주 쓰이는 변수들 기억하기 위함
	private Identifier identifier;    
	private ActionManager actionManager;
	
	public AttackActionDieState() 
	{
		return;
	}
	
	public override void Init()
	{				
		identifier = owner.GetComponent<Identifier>();
		if (identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		actionManager = owner.GetComponent<ActionManager>();
		if (actionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		return;
	}

	public override void Entering()
	{		
		subState = SubState.ActionDie;
		return;
	}
	
	public override void SetArguments(System.Collections.ArrayList theValues)
	{
		// This state takes no arguments; anything passed is ignored.
		return;
	}

	protected override void Reason()
	{		
		if (subState == SubState.CompleteFinish)
		{
			manager.ChangeState(AttackActionStateID.Finish);
			return;
		}
		
		ErrorLogReasonSubState((int)subState);
		return;
	}

	protected override void Act()
	{
		if (subState == SubState.ActionDie)
		{
			OnActionDie();
			return;
		}
		return;
	}
	
	private void OnActionDie()
	{
		if (identifier == null || actionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.CompleteFinish;
			return;
		}

		// 사망 이벤트를 대입한다.
		actionManager.DoAction(ActionType.Die);
		subState = SubState.CompleteFinish;
		return;
    }
} // end public class
