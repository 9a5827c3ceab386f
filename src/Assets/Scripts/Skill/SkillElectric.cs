/*
 * Fires this unit's Skill01 weapon straight at the target given in argument slot 1, logs the
 * damage it returns and ends the skill; no effect is played from here.
 */
using UnityEngine;

//***********************************************************
// SkillElectric
// 상대 유닛에게 전기 무기(WeaponElectricSkill)를 쏜다. 주변 연쇄 폭발은 무기가 한다.
//***********************************************************
public class SkillElectric : Skill
{
	private Identifier identifierTarget;
	private WeaponManager weaponManager;
	private PlayLogger playLogger;

	public SkillElectric()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.Electric;
	}

	protected override void OnInit()
	{
		// If the weapon manager is missing, the log lookup is skipped too, and OnFire then stops
		// at its null check.
		weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
		if (weaponManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if (playLogger == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillElectric_GetNameTexType;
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
		// Any missing manager, caster or target returns before firing, so the state is not set to
		// End.
		if (weaponManager == null || playLogger == null || identifier == null || identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// 스킬 무기를 쏜다.
		WeaponManager.ReturnValue ret = weaponManager.Fire(identifier, identifierTarget, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);
		// The weapon's reported damage goes to the play log under this unit.
		playLogger.LogAttack(identifier, ret.damage);

		state = Skill.State.End;
	}
}
