/*
 * Plays the unit's death action and then hands over to the Finish state. Init caches the
 * Identifier and ActionManager components. The first Act after Entering calls DoAction with
 * ActionType.Die once and moves to CompleteFinish, after which Reason switches to Finish.
 */
using UnityEngine;

public class DamageActionDieState : State<DamageActionStateID, DamageAction, DamageActionStateManager>
{
	private enum SubState
	{
		ActionDie,
		CompleteFinish = 100
	}

	private SubState subState;

	private Identifier identifier;
	private ActionManager actionManager;
	
	public DamageActionDieState()
	{
	}

	public override void Init()
	{
		identifier = owner.GetComponent<Identifier>();
		if(identifier == null){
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
		subState = SubState.ActionDie;
	}
	
	public override void SetArguments(System.Collections.ArrayList theValues)
	{
	}

	/// <summary>
	/// Execute when Current state finished.
	/// </summary>
	protected override void Reason()
	{
		if(subState == SubState.CompleteFinish){
			manager.ChangeState(DamageActionStateID.Finish);
		}
		else{
			ErrorLogReasonSubState((int)subState);
		}
	}

	/// <summary>
	/// Execute every frame while script animation state active.
	/// </summary>
	protected override void Act()
	{
		if(subState == SubState.ActionDie){
			OnActionDie();
		}
	}

	private void OnActionDie()
	{
		// If either component is missing, the die action is skipped, but the state still completes
		// so the chain reaches Finish.
		if(identifier == null || actionManager == null){
			MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.CompleteFinish;
			return;
		}
		actionManager.DoAction(ActionType.Die);
		subState = SubState.CompleteFinish;
	}
}
