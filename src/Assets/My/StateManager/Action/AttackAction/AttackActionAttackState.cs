/*
 * Plays one attack of a unit: it starts the attack animation and waits for it to begin. Then, on
 * each tick while the animation plays, it fires weapon shots and the attack effect as the
 * animation's normalized time passes thresholds taken from Ability. When the animation ends, or
 * after a five second guard, it checks health and die records and hands off to the Die or Finish
 * state through Reason. The target comes in through SetArguments, and the component lookups from
 * Init are reused in every step.
 */
using UnityEngine;
using System.Collections;

public class AttackActionAttackState : State<AttackActionStateID, AttackAction, AttackActionStateManager> 
{
	/// <summary>
	/// 하위 상태
	/// </summary>
	private enum SubState
	{
		ActionAnimation = 0,
		ProcessStartAnimation,
		ProcessEndAnimation,		
		ActionCheckCondition,
		/// <summary>
		/// Completion values start at 100 so Reason can tell them apart from in-progress steps; any
		/// other value is reported through ErrorLogReasonSubState.
		/// </summary>
		CompleteDie = 100,
		CompleteFinish,
	}
	private SubState subState;
	/// <summary>
	/// Time limit in seconds, compared against Time.time, for waiting on the attack animation to
	/// start and to end.
	/// </summary>
	private const float Length = 5;

	// 자주 쓰이는 변수들 기억하기 위함
	private Identifier identifier;    
	private Ability ability;
	private Identifier idetifierAttacked;	
	private PlayLogger playLogger;
	private EffectManager effectManager;

	/// <summary>
	/// Number of shots already fired in this attack; it picks the next shot's timing threshold and
	/// is passed on as the weapon kind.
	/// </summary>
	private int fireNumber;
	private UnitDieManager unitDieManager;
	private float lapse;
	private DieAction dieAction;
	/// <summary>
	/// One-shot flag for the attack effect: Entering sets it, and CreateAttackEffect clears it once
	/// the effect is made or cannot be made.
	/// </summary>
	private bool effectProcess = true;

	public AttackActionAttackState() 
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
		
		ability = owner.GetComponent<Ability>();
		if (ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if (playLogger == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		unitDieManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitDieManager>("UnitDieManager");
		if (unitDieManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}

		dieAction = owner.GetComponent<DieAction>();
		if (dieAction == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}

		return;
	}

	public override void Entering()
	{
		// The target is cleared here, so it holds a value only if SetArguments runs after
		// Entering.
		idetifierAttacked = null;
		effectProcess = true;
		subState = SubState.ActionAnimation;
		return;
	}

	public override void SetArguments(System.Collections.ArrayList theValues)
	{
		idetifierAttacked = (Identifier)theValues[0];
		return;
	}

	protected override void Reason()
	{
	    if (subState == SubState.CompleteDie)
		{
			manager.ChangeState(AttackActionStateID.Die);
			return;
		}
		else if (subState == SubState.CompleteFinish)
		{
			manager.ChangeState(AttackActionStateID.Finish);
			return;
		}
		
		ErrorLogReasonSubState((int)subState);
		return;
	}

	protected override void Act()
	{
		if (subState == SubState.ActionAnimation)
		{
			OnActionAnimation();
			return;
		}
		else if (subState == SubState.ProcessStartAnimation)
		{
			OnProcessStartAnimation();
			return;
		}
		else if (subState == SubState.ProcessEndAnimation)
		{
			OnProcessEndAnimation();
			return;
		}
		else if (subState == SubState.ActionCheckCondition)
		{
			OnActionCheckCondition();
			return;
		}
		
		ErrorLogActSubState((int)subState);		
		return;
	}

	/// <summary>
	/// 공격 애니메이션 시작
	/// </summary>
	private void OnActionAnimation()
    {        
		owner.TheAnimatorUnit.SetAnimation(AnimatorUnit.Parameter.Attack);
		lapse = Time.time;
		subState = SubState.ProcessStartAnimation;
    }

	/// <summary>
	/// 공격 애니메이션 시작을 감지   
	/// </summary>
	private void OnProcessStartAnimation()
    {
		if (owner.TheAnimatorUnit.IsAnimation(AnimatorUnit.State.Attack) == false)
		{
			// Until five seconds have passed the step keeps waiting; after that it logs and moves
			// on to the end step anyway.
			if (Time.time - lapse < Length) 
			{
				return;
			}
			MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.ProcessEndAnimation;
			return;
		}
		
		fireNumber = 0;
		lapse = Time.time;
		subState = SubState.ProcessEndAnimation;
    }

	/// <summary>
	/// 무기를 발사한다.
	/// </summary>
	private void FireWeapon()
	{		
		if (identifier == null)
		{
			return;
		}
		
		if (ability == null)
		{
			return;
		}

		int attackCount = ability.GetAttackCount();
		if (attackCount == 0)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;		
		}
		
		if (attackCount <= fireNumber)
		{
			return;
		}
		
		// Each shot waits for its own threshold, at most one per tick: with attackCount 3 and
		// thresholds 0.2, 0.5 and 0.8, shots fire on the first ticks at or past those points.
		if (owner.TheAnimatorUnit.GetCurrentNormalizedTime() < ability.GetAttackNormalizedTime(fireNumber))
		{
			return;
		}

		++fireNumber;
		// Only the last shot carries the owner's FireBackCount: with attackCount 3, shots 1 and 2
		// pass int.MaxValue and shot 3 passes FireBackCount.
		int theFireBackCount = int.MaxValue;
		if (fireNumber == attackCount) 
		{
			theFireBackCount = owner.FireBackCount;
		}
		Fire(theFireBackCount);
		return;
	}

	private void Fire(int theFireBackCount)
	{
		WeaponManager.ReturnValue theReturnValue;
		// fireNumber has already been incremented, so the first shot passes 1 as the weapon kind.
		theReturnValue = owner.TheWeaponManager.Fire(identifier, idetifierAttacked, (Weapon.Kind) fireNumber, theFireBackCount, null, WeaponManager.FireState.Immediate);
        playLogger.LogAttack(identifier ,theReturnValue.damage);
		return;
	}
	
	/// <summary>
	/// 공격 이펙트 생성
	/// </summary>
	private void CreateAttackEffect()
	{
		if (effectProcess == false)
		{
			return;
		}

		if (identifier == null || ability == null || effectManager == null)
		{
			effectProcess = false;
			return;
		}

		if (identifier.GetAttackEffect() == Effect.Type.None)
		{
			effectProcess = false;
			return;
		}
		
		if (owner.TheAnimatorUnit.GetCurrentNormalizedTime() < ability.GetEffectAttackNormalizedTime())
		{
			return;
		}

		effectProcess = false;
		effectManager.Create(identifier.GetAttackEffect(), owner.transform, null, true, true);
		return;
	}

	/// <summary>
	/// 공격 애니메이션 종료를 감지
	/// </summary>
	private void OnProcessEndAnimation()
    {
        // Shots and the effect are tried on every tick before the end check, so the tick that sees
        // the animation end still gets a chance to fire.
        FireWeapon();
        CreateAttackEffect();
        if (owner.TheAnimatorUnit.IsAnimation(AnimatorUnit.State.Attack))
		{
			if (Time.time - lapse < Length) 
			{
				return;
			}
			MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.ActionCheckCondition;
			return;
		}
		
		subState = SubState.ActionCheckCondition;
    }

	/// <summary>
	///  공격후 조건을 검사합니다.
	/// </summary>
	private void OnActionCheckCondition()
	{
		if (identifier == null || unitDieManager == null || ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			// Missing components still lead to Finish, so the action completes instead of
			// stalling.
			subState = SubState.CompleteFinish;
			return;
		}

		// 사망상태
		if (unitDieManager.Have(identifier.Id) == true 
		&& ability.CurrentHealth <= 0)
		{
			// Both die paths need health at or below zero; a die record or a pending die event
			// alone leads to Finish.
			subState = SubState.CompleteDie;
		}
		// 누적 사망인 경우
		else if(dieAction.IsExistEvent() == true
		&& ability.CurrentHealth <= 0)
		{
			subState = SubState.CompleteDie;
		}
		// 일반
		else
		{
			subState = SubState.CompleteFinish;
		}
		return;
	}
} // end public class
