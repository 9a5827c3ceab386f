/*
 * Makes the damaged unit attack back at its attacker, then routes to Idle or Finish depending on
 * which state sent it here. The first Act looks up the attacker by owner.IdAttacker and starts an
 * Attack action with the attacker and the raised fire-back count. The next Act picks Idle after
 * Motion or Finish after Buff.
 */
using UnityEngine;

public class DamageActionFireBackState : State<DamageActionStateID, DamageAction, DamageActionStateManager>
{
	public enum BeforeState
	{
		Buff, Motion
	}
	
	private enum SubState
	{
		ActionFireBack, ActionCheckCondition,
		CompleteIdle = 100, CompleteFinish
	}
	
	private SubState subState;
    
	private UnitManager unitManager;
	private ActionManager actionManager;
	/// <summary>
	/// Defaults to Motion; SetArguments replaces it with the marker queued by the Buff or Motion
	/// state.
	/// </summary>
	private BeforeState beforeState = BeforeState.Motion;

	public DamageActionFireBackState()
	{
	}

	public override void Init()
	{
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if(unitManager == null){
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		actionManager = owner.GetComponent<ActionManager>();
		if(actionManager == null){
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	public override void Entering()
	{
		subState = SubState.ActionFireBack;
	}

	public override void SetArguments(System.Collections.ArrayList theValues)
	{
		beforeState =  (BeforeState)theValues[0];
	}

	protected override void Reason()
	{
		if(subState == SubState.CompleteIdle){
			manager.ChangeState(DamageActionStateID.Idle); 
		}
		else if(subState == SubState.CompleteFinish){
			manager.ChangeState(DamageActionStateID.Finish); 
		}
		else{
			ErrorLogReasonSubState((int)subState);
		}
	}
	
	protected override void Act()
	{
		if(subState == SubState.ActionFireBack){
			OnActionFireBack();
		}
		else if(subState == SubState.ActionCheckCondition){
			OnActionCheckCondition();
		}
		else{
			ErrorLogActSubState((int)subState);
		}
	}

	private void OnActionFireBack()
	{
		// Missing managers leave the sub-state unchanged, so the counter-attack is tried again on
		// the next Act.
		if(unitManager == null || actionManager == null){
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		Identifier identifierAttacker = unitManager.Id.Find(owner.IdAttacker);
		// An attacker that can't be found skips the counter-attack, but the state still moves on.
		if(identifierAttacker == null){
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			subState = SubState.ActionCheckCondition;
			return;
		}
		actionManager.AddArgument(identifierAttacker);
		// The count is raised on the owner before being passed: 0 becomes 1 both on the owner and
		// in the argument, and later IsCanFireBack checks read the raised value.
		actionManager.AddArgument(++owner.FireBackCount);
		actionManager.DoAction(ActionType.Attack);
		subState = SubState.ActionCheckCondition;
	}

	private void OnActionCheckCondition()
	{
		if(beforeState == BeforeState.Buff){
			subState = SubState.CompleteFinish;
		}
		else{
			subState = SubState.CompleteIdle;
		}
	}
}
