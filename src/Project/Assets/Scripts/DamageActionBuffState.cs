/// <summary>
/// Decides, after a buff has absorbed a hit, whether the unit strikes back. Entering resets to the
/// check, and the first Act asks the state manager's IsCanFireBack with the collide type received
/// from the Attacked state. Reason then moves to FireBack, marked as coming from Buff so that
/// FireBack ends in Finish, or goes straight to Finish.
/// </summary>
public class DamageActionBuffState : State<DamageActionStateID, DamageAction, DamageActionStateManager>
{
	private enum SubState
	{
		ActionCheckCondition,
		CompleteFireBack = 100, CompleteFinish
	}

	private Buff.CollideType collideType;
	
	private SubState subState;
	
	private UnitManager unitManager;
	
	public DamageActionBuffState()
	{
	}
	
	public override void Init()
	{
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if(unitManager == null){
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}
	
	public override void Entering()
	{
		subState = SubState.ActionCheckCondition;
	}
	
	public override void SetArguments(System.Collections.ArrayList theValues)
	{
		// The collide type is the single argument queued by the Attacked state.
		collideType = (Buff.CollideType)theValues[0];
	}

	protected override void Reason()
	{
		if(subState == SubState.CompleteFireBack){
			manager.AddArgument(DamageActionFireBackState.BeforeState.Buff);
			manager.ChangeState(DamageActionStateID.FireBack);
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
		if(subState == SubState.ActionCheckCondition){
			OnActionCheckCondition();
		}
	}

	private void OnActionCheckCondition()
	{
		if(manager.IsCanFireBack(collideType) == true){
			subState = SubState.CompleteFireBack;
		}
		else{
			subState = SubState.CompleteFinish;
		}
	}
}
