/*
 * Plays the damaged animation and then, once enough of it has played, routes the unit to fire
 * back, die or idle. Act walks the sub-states in order. It sets the Damaged parameter, waits for
 * the animator to enter the Damaged state, chooses the outcome and its wait time, then waits until
 * the animation's normalized time reaches it. Reason turns each Complete sub-state into the
 * matching state change.
 */
using UnityEngine;

public class DamageActionMotionState : State<DamageActionStateID, DamageAction, DamageActionStateManager>
{
	/// <summary>
	/// Length is the seconds allowed for the Damaged state to start; the other three are normalized
	/// animation times to wait for each outcome.
	/// </summary>
	private const float Length = 5f;
	private const float ContinuousAttackTime = 0.1f;
	private const float FireBackTime = 0.5f;
	private const float NormalTime = 0.8f;
	
	private enum SubState
	{
		ActionAnimation, ProcessAnimationStart, ActionCheckCondition, ProcessAnimationFireBack, ProcessAnimationDie, ProcessAnimationIdle,
		CompleteFireBack = 100, CompleteDie, CompleteIdle,
		CompleteFinish
	}

	private float lapse;
	private float animationWaitTime;
	private Buff.CollideType collideType;
	
	private SubState subState;

	private Ability ability;
	private UnitDieManager unitDieManager;
	private DieAction dieAction;

	public DamageActionMotionState()
	{
	}

	public override void Init()
	{
		ability = owner.GetComponent<Ability>();
		if(ability == null){
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		unitDieManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitDieManager>("UnitDieManager");
		if(unitDieManager == null){
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		dieAction = owner.GetComponent<DieAction>();
		if(dieAction == null){
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
	}

	public override void Entering()
	{
		subState = SubState.ActionAnimation;
	}

	public override void SetArguments(System.Collections.ArrayList theValues)
	{
		collideType = (Buff.CollideType)theValues[0];
	}

	/// <summary>
	/// Non-Complete sub-states fall through with no state change and no error log.
	/// </summary>
	protected override void Reason()
	{
		if(subState == SubState.CompleteFireBack){
			manager.AddArgument(DamageActionFireBackState.BeforeState.Motion);
			manager.ChangeState(DamageActionStateID.FireBack);
		}
		else if(subState == SubState.CompleteIdle){
			manager.ChangeState(DamageActionStateID.Idle);
		}
		else if(subState == SubState.CompleteDie){
			manager.ChangeState(DamageActionStateID.Die);
		}
		else if(subState == SubState.CompleteFinish){
			manager.ChangeState(DamageActionStateID.Finish);
		}
	}

	/// <summary>
	/// Execute every frame while script animation state active.
	/// </summary>
	protected override void Act()
	{
		if(subState == SubState.ActionAnimation){
			OnActionAnimation();
		}
		else if(subState == SubState.ProcessAnimationStart){
			OnProcessAnimationStart();
		}
		else if(subState == SubState.ActionCheckCondition){
			OnActionCheckCondition();
		}
		else if(subState == SubState.ProcessAnimationFireBack){
			OnProcessAnimation();
		}
		else if(subState == SubState.ProcessAnimationDie){
			OnProcessAnimation();
		}
		else if(subState == SubState.ProcessAnimationIdle){
			OnProcessAnimation();
		}
	}
	
	private void OnActionAnimation()
	{
		owner.TheAnimatorUnit.SetAnimation(AnimatorUnit.Parameter.Damaged);
		lapse = Time.time;
		subState = SubState.ProcessAnimationStart;
	}

	private void OnProcessAnimationStart()
	{
		if(owner.TheAnimatorUnit.IsAnimation(AnimatorUnit.State.Damaged) == false){ // wait
			// Measured with Time.time from the moment the parameter was set; once 5 seconds pass,
			// the state logs and goes to Finish.
			if(Time.time - lapse < Length){ // time over error
				return;
			}
			MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.CompleteFinish;
			return;
		}
		subState = SubState.ActionCheckCondition;
	}

	private void OnActionCheckCondition()
	{
		if(unitDieManager == null || ability == null || dieAction == null){
			MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.CompleteFinish;
			return;
		}
		// Checks run in priority order, so a possible fire back wins over both death checks, and
		// during a continuous attack the wait shortens to 0.1 of the animation.
		if(manager.IsLastAttack() == false){ // 연속공격 일 때 상태종료
			animationWaitTime = ContinuousAttackTime;
			subState = SubState.ProcessAnimationIdle;
		}
		else if(manager.IsCanFireBack(collideType) == true){
			animationWaitTime = FireBackTime;
			subState = SubState.ProcessAnimationFireBack;
		}
		else if(unitDieManager.Have(owner.Id) == true && ability.CurrentHealth <= 0){ // Death로 죽은 유닛 Die
			animationWaitTime = NormalTime;
			subState = SubState.ProcessAnimationDie;
		}
		else if(dieAction.IsExistEvent() == true && ability.CurrentHealth <= 0){ // Wait Firework
			animationWaitTime = NormalTime;
			subState = SubState.ProcessAnimationDie;
		}
		else{
			animationWaitTime = NormalTime;
			subState = SubState.ProcessAnimationIdle;
		}
	}

	private void OnProcessAnimation()
	{
		// Waits until the animation reaches the chosen fraction, for example 0.8 for a normal hit,
		// unless owner.IsReserve returns true, which ends the wait at once.
		if(owner.IsReserve() == false && owner.TheAnimatorUnit.GetCurrentNormalizedTime() < animationWaitTime){
			return;
		}
		// The three wait sub-states share this method, and each maps to its own Complete value.
		if(subState == SubState.ProcessAnimationFireBack){
			subState = SubState.CompleteFireBack;
		}
		else if(subState == SubState.ProcessAnimationDie){
			subState = SubState.CompleteDie;
		}
		else{
			subState = SubState.CompleteIdle;
		}
	}
}
