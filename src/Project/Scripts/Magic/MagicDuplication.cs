/*
 * Summons a token unit with a roulette indicator and a spawn effect, then brings the unit into
 * play. The flow starts in CreateToken rather than OnFire: it creates the unit shrunk and
 * inactive, starts the indicator and picks the first sub-state. OnUpdate then steps through an
 * optional pause and the effect creation. Once the effect is gone, it activates the unit, builds
 * its field labels and writes a play log entry before End. The lapse timestamp is shared by the
 * pause and wait steps.
 */
using System;
using UnityEngine;

public class MagicDuplication : Magic
{
	#region private - 타입 선언

	private enum SubState
	{
		None,
		Pause,
		ActionCreateEffect,
		ActionCreateUnit,
	}
	#endregion

	#region private - 상수
	/// <summary>
	/// Scale applied to a newly created token: 0.01 of its normal size.
	/// </summary>
	private const float ReduceRate = 0.01f;
	/// <summary>
	/// PauseTime and WaitTime are measured in seconds from lapse. On the pause path the effect
	/// appears 1.5 + 0.5 = 2.0 s after CreateToken; otherwise it appears after 0.5 s.
	/// </summary>
	private const float PauseTime = 1.5f;
	private const float WaitTime = 0.5f;
	#endregion

	#region private - 변수

	/// <summary>
	/// Starts at None, so OnUpdate does nothing until CreateToken sets a state.
	/// </summary>
	private SubState subState;
	private float lapse = 0.0f;
	private GameWnd gameWnd;
	private PlayLogger playLogger;
	private Effect effect;
	private EffectManager effectManager;
	private Identifier identifierToken;
	#endregion

	#region protected - 메소드 - 기본

	protected override void SetType()
	{
		type = Type.Duplication;
	}

	protected override void OnInit()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null)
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
	}

	protected override void SetArguments()
	{

	}

	protected override void OnFire()
	{
	}

	protected override void OnUpdate()
	{
		if (subState == SubState.Pause)
		{
			ProcessPause();
		}
		else if (subState == SubState.ActionCreateEffect)
		{
			ActionCreateEffect();
		}
		else if (subState == SubState.ActionCreateUnit)
		{
			ActionCreateUnit();
		}
	}
	#endregion

	#region private - 메소드

	private void ProcessPause()
	{
		if (Time.time - lapse < PauseTime)
		{
			return;
		}
		subState = SubState.ActionCreateEffect;
		// Restarting lapse makes WaitTime count from the end of the pause.
		lapse = Time.time;
	}

	private void ActionCreateEffect()
	{
		if (Time.time - lapse < WaitTime)
		{
			return;
		}
		gameWnd.TheRandomSkillWnd.PauseIndicator();
		// The reference is kept so ActionCreateUnit can wait for the effect to go away.
		effect = effectManager.Create(Effect.Type.Duplication, identifierToken.transform, null, true, true);
		subState = SubState.ActionCreateUnit;
	}

	private void ActionCreateUnit()
	{
		// Waits while the effect exists; Unity objects compare equal to null once destroyed, so
		// this passes after the effect is removed.
		if (effect != null || identifierToken == null)
		{
			return;
		}
		Ability ability = identifierToken.GetComponent<Ability>();
		if (ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		ability.InitActing();
		Birth birth = identifierToken.GetComponent<Birth>();
		if (birth != null)
		{
			birth.Fire();
		}
		CreateUI(identifierToken, ability);
		playLogger.LogTokenSummon(identifierToken);
		// Cleared before End so no further step runs for this spell.
		subState = SubState.None;
		End();
	}

	/// <summary>
	/// Builds the token's field label, attack range sprite, attack and health values and screen
	/// position; it returns without doing anything if any input is missing.
	/// </summary>
	private void CreateUI(Identifier theIdentifier, Ability ability)
	{
		if (gameWnd == null)
		{
			return;
		}
		if (theIdentifier == null)
		{
			return;
		}
		if (ability == null)
		{
			return;
		}
		gameWnd.TheFieldUnitWnd.CreateLabel(theIdentifier.Id, ability);
		gameWnd.TheFieldUnitWnd.SetAttackSprite(theIdentifier.Id, ability.AttackRange);
		gameWnd.TheFieldUnitWnd.SetLabel(theIdentifier.Id, ability.CurrentAttack, ability.CurrentHealth);
		gameWnd.TheFieldUnitWnd.SetPosition(theIdentifier.Id, theIdentifier.transform.position);
	}
	#endregion

	#region public - 메소드

	public override void CreateToken(int theAccount, int theId, Identifier.Type theType, int mapIndex, bool theLastToken)
	{
		if (unitManager == null || effectManager == null || playLogger == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		identifierToken = unitManager.CreateUnit(theType, theAccount, mapIndex, theId);
		if (identifierToken == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		// The token stays tiny and inactive until the effect finishes and ActionCreateUnit
		// initializes it.
		identifierToken.transform.localScale = Vector3.one * ReduceRate;
		identifierToken.gameObject.SetActive(false);

		gameWnd.TheRandomSkillWnd.Show();
		int startState = gameWnd.TheRandomSkillWnd.StartRouletteIndicator(identifierToken.TheType, true);
		// A start state of 1 skips the pause and goes straight to the effect wait; any other value
		// adds PauseTime first.
		if (startState == 1)
		{
			subState = SubState.ActionCreateEffect;
		}
		else
		{
			subState = SubState.Pause;
		}
		lapse = Time.time;
	}
	#endregion
}
