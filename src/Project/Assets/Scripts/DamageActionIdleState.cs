/// <summary>
/// Returns the unit to its idle animation and ends the damage action: the first Act after Entering
/// sets the Idle animator parameter and moves to CompleteFinish, and Reason then switches to
/// Finish.
/// </summary>
public class DamageActionIdleState : State<DamageActionStateID, DamageAction, DamageActionStateManager>
{
	private enum SubState
	{
		ActionIdle,
		CompleteFinish = 100
	}
	
	private SubState subState;

	public DamageActionIdleState()
	{
	}
	
	public override void Entering()
	{
		subState = SubState.ActionIdle;
	}
	
	public override void SetArguments(System.Collections.ArrayList theValues)
	{
	}

	protected override void Reason()
	{
		if(subState == SubState.CompleteFinish){
			manager.ChangeState(DamageActionStateID.Finish);
		}
		else{
			ErrorLogReasonSubState((int)subState);
		}
	}

	protected override void Act()
	{
		if(subState == SubState.ActionIdle){
			OnActionIdle();
		}
		else{
			ErrorLogActSubState((int)subState);
		}
	}

	private void OnActionIdle()
	{
		owner.TheAnimatorUnit.SetAnimation(AnimatorUnit.Parameter.Idle);
		subState = SubState.CompleteFinish;
	}
}
