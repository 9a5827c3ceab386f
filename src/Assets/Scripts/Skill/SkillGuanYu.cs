/*
 * OnInit looks up the effect, weapon and log managers; SetArguments reads the target from argument
 * slot 1. OnFire plays the GuanYu effect on this unit, fires the Skill01 weapon at the target
 * immediately, logs the damage it reports and ends the skill.
 */
using UnityEngine;

//***********************************************************
// SkillGuanYu
// 청룡언월도 무기(WeaponGuanYuSkill)를 쏜다. 밀어내기와 폭발, 버프는 무기가 한다.
//***********************************************************
public class SkillGuanYu : Skill
{
	private Identifier identifierTarget;
	private EffectManager effectManager;
	private WeaponManager weaponManager;
	private PlayLogger playLogger;

	public SkillGuanYu()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.GuanYu;
	}

	protected override void OnInit()
	{
		// Lookups stop at the first failure, so later managers stay null and OnFire will not run.
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
		if (weaponManager == null)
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
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillGuanYu_GetNameTexType;
	}

	protected override void SetArguments()
	{
		// 0: 대상 맵 인덱스, 1: 대상.
		identifierTarget = (Identifier)GetArgument(1);
		if (identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void OnFire()
	{
		// Any missing reference returns here before the effect or shot, and the state is left as
		// it was.
		if (effectManager == null || weaponManager == null || playLogger == null || identifier == null || identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// The effect plays on this unit's transform, not the target's.
		effectManager.Create(Effect.Type.GuanYuSkill, transform, null, true, true);

		// 스킬 무기를 쏜다.
		WeaponManager.ReturnValue ret = weaponManager.Fire(identifier, identifierTarget, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);
		// Damage is read from the fire result and credited to this unit in the play log.
		playLogger.LogAttack(identifier, ret.damage);

		state = Skill.State.End;
	}
}
