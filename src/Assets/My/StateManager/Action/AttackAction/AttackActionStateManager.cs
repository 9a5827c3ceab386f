/*
 * Factory for the attack action's four states: each state ID gets a new instance of its class, and
 * an unknown ID is logged and yields null.
 */
using UnityEngine;

public class AttackActionStateManager : StateManager<AttackActionStateID, AttackAction, AttackActionStateManager> 
{
	// 이 함수는 상태 ID에 따른 인스턴스를 "공장" 함수가 생성함
	override protected State<AttackActionStateID, AttackAction, AttackActionStateManager> Create(AttackActionStateID theID)
	{		
		if (theID == AttackActionStateID.Before)
		{
			return new AttackActionBeforeState();
		}
		else if(theID == AttackActionStateID.Attack)
		{
			return new AttackActionAttackState();
		}		
		else if(theID == AttackActionStateID.Die)
		{
			return new AttackActionDieState();
		}
		else if(theID == AttackActionStateID.Finish)
		{
			return new AttackActionFinishState();
		}
		
		MonoSingleton<CLog>.Instance.ErrorLog();
		return null;
	}
} // end public class
