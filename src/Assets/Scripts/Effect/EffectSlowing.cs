/*
 * Keeps an effect on a unit's position and runs a small state machine. OnCreate moves it onto the
 * parent and enters ProcessLoop. StartAnimation restarts the End animation state and enters
 * ProcessEnd. OnUpdate then waits for that animation to finish before setting Alive to false.
 */
using UnityEngine;

//***********************************************************
// EffectSlowing
// 슬로잉 마법에 걸린 유닛 위에 남아 있다 (BuffSlowing).
// 버프가 끝나면 StartAnimation 으로 사라지는 애니메이션을 틀고, 끝나면 죽는다.
//***********************************************************
public class EffectSlowing : Effect
{
	const string StateNameEnd = "End";

	enum State
	{
		None,
		ProcessLoop,
		ProcessEnd,
	}

	private State state = State.None;
	private Transform parentTransform = null;
	private Animator animator = null;

	protected override void SetType()
	{
		type = Type.Slowing;
	}

	protected override void SetArguments()
	{
		parentTransform = GetArgument(0) as Transform;
	}

	protected override void OnCreate()
	{
		// With no parent the state stays None; only StartAnimation can move the effect on from
		// there.
		if (parentTransform == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		transform.position = parentTransform.position;
		animator = GetComponentInChildren<Animator>();
		state = State.ProcessLoop;
	}

	protected override void OnUpdate()
	{
		if (state == State.ProcessEnd)
		{
			OnProcessEnd();
		}
	}

	// 사라지는 애니메이션을 시작한다.
	public void StartAnimation()
	{
		if (animator != null)
		{
			animator.Play(StateNameEnd, -1, 0.0f);
		}

		state = State.ProcessEnd;
	}

	private void OnProcessEnd()
	{
		// Waits while layer 0 is below normalizedTime 1, which is one full play of the state. With
		// no Animator the effect ends on the first update after StartAnimation.
		if (animator != null && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f) { return; }

		state = State.None;
		Alive = false;
	}
}
