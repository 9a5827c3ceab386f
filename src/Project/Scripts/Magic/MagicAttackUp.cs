/*
 * Applies an attack-up buff, after a short delay, to every eligible allied unit on the field, then
 * finishes once the caster's effect time has passed. OnFire hides the field unit labels, activates
 * the object and starts a sub-state machine that OnUpdate drives each frame. The steps are: wait
 * StartTime, buff the matching units in one pass, then wait again before End, whose OnEnd shows
 * the labels again. Both waits add to the same time counter.
 */
using System;
public class MagicAttackUp : Magic
{
	#region protected - 메소드 - 기본

	protected override void SetType()
	{
		type = Type.AttackUp;
	}

	protected override void OnInit()
	{
		ability = GetComponent<Ability>();
		if (ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null)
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
		buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
		if (buffManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
		// Reached only when every lookup above succeeded; any early return leaves selectType at
		// its prior value.
		selectType = SelectType.Area;
	}

	protected override void SetArguments()
	{

	}

	protected override void OnFire()
	{
		// Reset here because both waits share this counter and it is not reset between them.
		time = 0.0f;
		gameWnd.TheFieldUnitWnd.Hide();
		MonoSingleton<UtilManager>.Instance.SetActiveObject(transform, true);
		subState = SubState.ProcessTime;
	}

	protected override void OnUpdate()
	{
		if (subState == SubState.ProcessTime)
		{
			OnProcessTime();
		}
		else if (subState == SubState.ActionAttackUp)
		{
			OnActionAttackUp();
		}
		else if (subState == SubState.ProcessEnd)
		{
			OnProcessEnd();
		}
	}
	#endregion

	#region private - 타입 선언

	private enum SubState
	{
		None,
		ProcessTime,
		ActionAttackUp,
		ProcessEnd,
	}
	#endregion

	#region private - 상수
	/// <summary>
	/// Seconds between OnFire and the buff pass.
	/// </summary>
	private const float StartTime = 0.3f;
	#endregion

	#region private - 변수

	private float time;
	private SubState subState;
	private Ability ability;
	private GameWnd gameWnd;
	private EffectManager effectManager;
	private BuffManager buffManager;
	#endregion

	#region private - 메소드

	private void OnProcessTime()
	{
		if (UpdateTime(StartTime) == false)
		{
			return;
		}
		subState = SubState.ActionAttackUp;
	}

	/// <summary>
	/// Adds this frame's delta to the shared time and reports whether it has reached length.
	/// Because time is not reset after the first wait, OnProcessEnd compares the total since
	/// OnFire: with a length of 1.0, the spell ends about 0.7 s after the buffs applied at 0.3 s.
	/// </summary>
	private bool UpdateTime(float length)
	{
		time += UnityEngine.Time.deltaTime;
		if (time < length)
		{
			return false;
		}
		return true;
	}

	private void OnActionAttackUp()
	{
		// Missing dependencies end the spell immediately.
		if (unitManager == null || identifier == null || buffManager == null)
		{
			End();
			return;
		}

		// Keeps only field units on the caster's team that are of kind Unit, are not leaders, have
		// nonzero attack and carry no IceQueen buff.
		var identifiers = unitManager.Id.GetIdentifiers();
		while (identifiers.MoveNext())
		{
			Identifier searched = identifiers.Current.Value;
			if (searched == null)
			{
				continue;
			}
			if (searched.TheState != Identifier.State.Field)
			{
				continue;
			}
			if (searched.TheTeam != identifier.TheTeam)
			{
				continue;
			}
			if (searched.TheKind != Identifier.Kind.Unit)
			{
				continue;
			}
			if (searched.IsLeader())
			{
				continue;
			}

			Ability searchedAbility = unitManager.FindAbility(searched.Id);
			if (searchedAbility == null)
			{
				continue;
			}
			if (searchedAbility.Attack == 0)
			{
				continue;
			}

			if (buffManager.IsHaveType(searched, Buff.Type.IceQueen))
			{
				continue;
			}

			// The effect and the buff are added per target; the caster's identifier is passed to
			// Add along with the target's game object.
			effectManager.Create(Effect.Type.AttackUp, searched.transform, null, true, true);
			buffManager.Add<BuffAttackUp>(identifier, searched.gameObject, true);
		}

		// The pass runs once; the next frame moves on to the closing wait.
		subState = SubState.ProcessEnd;
	}

	private void OnProcessEnd()
	{
		if (UpdateTime(ability.GetEffectMagicNormalizedTime()) == false)
		{
			return;
		}
		End();
	}

	protected override void OnEnd()
	{
		gameWnd.TheFieldUnitWnd.Show();
	}
	#endregion
}
