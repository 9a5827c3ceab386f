/*
 * Last attack step: waits until the attack animation is no longer playing, or until five seconds
 * have passed since entry, then calls the owner's Finished from Reason. A timeout is logged but
 * still completes.
 */
using UnityEngine;

public class AttackActionFinishState : State<AttackActionStateID, AttackAction, AttackActionStateManager> 
{
	/// <summary>
	/// 하위 상태
	/// </summary>
	private enum SubState
	{
		ProcessAttack = 0,
		Complete
	}
	private SubState subState;
	private const float Length = 5;
	private float lapse;

	public AttackActionFinishState() 
	{
		return;
	}

	public override void Entering()
	{		
		subState = SubState.ProcessAttack;
		lapse = Time.time;
		return;
	}

	protected override void Reason()
	{		
		if (subState == SubState.Complete)
		{
			owner.Finished();
		}
		return;
	}

	protected override void Act()
	{
		if (subState == SubState.ProcessAttack)
		{
			OnProcess();
		}

		return;
	}	

	/// <summary>
	/// 공격이 끝날때를 기다린다.
	/// </summary>
	private void OnProcess()
	{
		if (owner.TheAnimatorUnit.IsAnimation(AnimatorUnit.State.Attack))
		{
			if (Time.time - lapse < Length) 
			{
				return;
			}
			MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.Complete;
			return;
		}		
		
		subState = SubState.Complete;
	}
}
