/*
 * Heals every eligible unit on the field after a short delay and finishes once the caster's effect
 * time has passed. OnFire hides the field unit labels and starts the sub-states that OnUpdate
 * drives: wait StartTime, heal all matching units in one pass, then wait again until End, whose
 * OnEnd shows the labels. Both waits add to the same time counter, so the closing wait is measured
 * from OnFire.
 */
using System;
using UnityEngine;
public class MagicHealing : Magic
{
	#region private - 타입 선언

	private enum SubState
	{
		None,
		ProcessTime,
		ActionHealing,
		ProcessEnd,
	}
	#endregion

	#region private - 상수
	/// <summary>
	/// Seconds between OnFire and the heal pass.
	/// </summary>
	private const float StartTime = 0.3f;
	#endregion

	#region private - 타입 선언

	/// <summary>
	/// Index into the caster's ability values; the heal amount is value 0.
	/// </summary>
	private enum ValueIndex
	{
		Heal,
	}
	#endregion

	#region private - 변수

	private float time;
	private SubState subState;
	private Ability ability;
	private GameWnd gameWnd;
	private EffectManager effectManager;
	private BuffManager buffManager;
	#endregion

	#region protected - 메소드 - 기본

	protected override void SetType()
	{
		type = Type.Healing;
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
		selectType = SelectType.Area;
	}

	protected override void SetArguments()
	{

	}

	protected override void OnFire()
	{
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
		else if (subState == SubState.ActionHealing)
		{
			OnActionHealing();
		}
		else if (subState == SubState.ProcessEnd)
		{
			OnProcessEnd();
		}
	}
	#endregion

	#region private - 메소드

	private void OnProcessTime()
	{
		if (UpdateTime(StartTime) == false)
		{
			return;
		}
		subState = SubState.ActionHealing;
	}

	/// <summary>
	/// Adds the frame's delta to the shared time and returns true once it reaches length. For
	/// example, with a normalized time of 1.0, the spell ends about 0.7 s after the heal at 0.3 s.
	/// </summary>
	private bool UpdateTime(float length)
	{
		time += Time.deltaTime;
		if (time < length)
		{
			return false;
		}
		return true;
	}

	private void OnActionHealing()
	{
		// On missing dependencies the state stays unchanged, so the check and the log repeat every
		// frame.
		if (unitManager == null || identifier == null || buffManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		// Includes units of both teams; only field units of kind Unit that are not leaders and
		// carry no IceQueen buff are healed.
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
			if (searched.TheKind != Identifier.Kind.Unit)
			{
				continue;
			}
			if (searched.IsLeader())
			{
				continue;
			}
			if (buffManager.IsHaveType(searched, Buff.Type.IceQueen))
			{
				continue;
			}
			// Read from the unit's own component, unlike the attack-up spell's lookup through
			// unitManager.
			Ability searchedAbility = searched.GetComponent<Ability>();
			if (searchedAbility == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				continue;
			}
			// The label shows the health difference read after AddHealth, not the heal value:
			// going from 7 to 10 shows 3, and a zero difference shows no label.
			int originalHealth = searchedAbility.CurrentHealth;
			searchedAbility.AddHealth(ability.GetValue((int)ValueIndex.Heal));
			effectManager.Create(Effect.Type.HealerSkill, searched.transform, null, true, true);
			// The field label is refreshed for every matched unit, even when its health did not
			// change.
			gameWnd.TheFieldUnitWnd.SetLabel(searched.Id, searchedAbility.CurrentAttack, searchedAbility.CurrentHealth);
			if (searchedAbility.CurrentHealth - originalHealth == 0)
			{
				continue;
			}
			gameWnd.TheAttackJudgementWnd.CreateLabel(AttackJudgementWnd.Label.LabelHealth, searched.transform.position, searchedAbility.CurrentHealth - originalHealth, "@+", 0.0f);
		}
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
		// Without the window, OnEnd only logs, and the labels hidden by OnFire stay hidden.
		if (gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		gameWnd.TheFieldUnitWnd.Show();
	}
	#endregion
}
