/*
 * Runs a unit's skill action as a sub-state machine driven by Act on each update. It starts the
 * skill animation, waits for it to begin, fires the skill once the animation reaches the unit's
 * fire point, then waits for the animation to end. Reason reports completion to the owner once the
 * sub-state reaches Complete. Each wait is capped at Length seconds, so a missing or stuck
 * animation cannot hold the action indefinitely.
 */
using System.Collections;
using UnityEngine;

//***********************************************************
// SkillActionMainState
// 스킬 애니메이션을 틀고, 발사 시점(GetSkillFireNormalizedTime)에 스킬을 발사한다.
// 인수 0: 스킬 대상(유닛 또는 타일 Identifier).
// 스킬 인수: 0 = 대상 맵 인덱스, 1 = 대상 Identifier.
//***********************************************************
public class SkillActionMainState : State<SkillActionStateID, SkillAction, SkillActionStateManager>
{
	private enum SubState
	{
		ActionAnimation,			// 스킬 애니메이션 시작
		ProcessStartAnimation,		// 스킬 애니메이션이 시작되기를 기다린다
		ProcessFire,				// 발사 시점을 기다린다
		ProcessEndAnimation,		// 스킬 애니메이션이 끝나기를 기다린다
		Complete = 100,
	}

	/// <summary>
	/// For example, if the Skill animation never starts, the skill fires 3 seconds after the
	/// animation was triggered.
	/// </summary>
	private const float Length = 3.0f;			// 애니메이션을 기다리는 최대 시간

	private SubState subState = SubState.ActionAnimation;
	private float lapse = 0.0f;
	private Identifier identifierTarget = null;
	private Ability ability = null;
	private Skill skill = null;

	public SkillActionMainState()
	{
	}

	public override void Init()
	{
		ability = owner.GetComponent<Ability>();
		if (ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		skill = owner.GetComponent<Skill>();
		if (skill == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	public override void Entering()
	{
		// Only the sub-state is reset on entry; lapse is set when the animation is triggered.
		subState = SubState.ActionAnimation;
	}

	public override void SetArguments(ArrayList theValues)
	{
		// The target is cleared first so a call with no values leaves no target from an earlier
		// use. A first value that is not an Identifier also gives null.
		identifierTarget = null;

		if (theValues.Count > 0)
		{
			identifierTarget = theValues[0] as Identifier;
		}
	}

	protected override void Reason()
	{
		if (subState == SubState.Complete)
		{
			owner.Finished();
			return;
		}

		ErrorLogReasonSubState((int)subState);
	}

	protected override void Act()
	{
		switch (subState)
		{
		case SubState.ActionAnimation:
			OnActionAnimation();
			break;
		case SubState.ProcessStartAnimation:
			OnProcessStartAnimation();
			break;
		case SubState.ProcessFire:
			OnProcessFire();
			break;
		case SubState.ProcessEndAnimation:
			OnProcessEndAnimation();
			break;
		default:
			ErrorLogActSubState((int)subState);
			break;
		}
	}

	private void OnActionAnimation()
	{
		// If a component or the target is missing, the action ends without firing.
		if (owner.TheAnimatorUnit == null || ability == null || skill == null || identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.Complete;
			return;
		}

		owner.TheAnimatorUnit.SetAnimation(AnimatorUnit.Parameter.Skill);

		lapse = Time.time;
		subState = SubState.ProcessStartAnimation;
	}

	private void OnProcessStartAnimation()
	{
		if (owner.TheAnimatorUnit.IsAnimation(AnimatorUnit.State.Skill) == false)
		{
			if (Time.time - lapse < Length)
			{
				return;
			}

			// 애니메이션이 없으면 바로 발사한다.
			Fire();
			subState = SubState.Complete;
			return;
		}

		subState = SubState.ProcessFire;
	}

	private void OnProcessFire()
	{
		// The skill fires when the normalized time reaches GetSkillFireNormalizedTime, or as soon
		// as the animation leaves the Skill state early. Either way it fires once on this path.
		if (owner.TheAnimatorUnit.IsAnimation(AnimatorUnit.State.Skill) &&
			owner.TheAnimatorUnit.GetCurrentNormalizedTime() < ability.GetSkillFireNormalizedTime())
		{
			return;
		}

		Fire();

		// The timer restarts here, so the wait for the animation to end is measured from the
		// moment of firing.
		lapse = Time.time;
		subState = SubState.ProcessEndAnimation;
	}

	private void OnProcessEndAnimation()
	{
		if (owner.TheAnimatorUnit.IsAnimation(AnimatorUnit.State.Skill) && Time.time - lapse < Length)
		{
			return;
		}

		subState = SubState.Complete;
	}

	// 스킬을 발사한다.
	private void Fire()
	{
		if (skill == null || identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Order matters: skill argument 0 must be the target's map index and argument 1 the
		// Identifier itself.
		skill.AddArgument(identifierTarget.MapIndex);
		skill.AddArgument(identifierTarget);
		skill.Fire();
	}
}
