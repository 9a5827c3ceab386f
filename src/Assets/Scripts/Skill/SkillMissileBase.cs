/*
 * Passive missile base: it has no player action, and when OnFire is triggered it shoots the skill
 * weapon at the target from argument 1 and logs the damage. SetPassive runs on the normal init and
 * on the book UI init, so the skill is marked passive in both contexts.
 */
using UnityEngine;

//***********************************************************
// SkillMissileBase
// 미사일 기지: 패시브 (행동이 없다). 발사되면 대상에게 미사일 무기(WeaponMissileBase)를 쏜다.
//***********************************************************
public class SkillMissileBase : Skill
{
	private Identifier identifierTarget;
	private WeaponManager weaponManager;
	private PlayLogger playLogger;

	public SkillMissileBase()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.MissileBase;
	}

	protected override void OnInit()
	{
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

		// This line runs only if both managers were found; a failed lookup returns before the
		// skill is marked passive.
		SetPassive();
	}

	protected override void OnInitBookUI(Ability theAbility)
	{
		SetPassive();
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillMissileBase_GetNameTexType;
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
		if (weaponManager == null || playLogger == null || identifier == null || identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			// Unlike the active skills, the failure path also returns to Passive instead of
			// leaving the state as is, so the skill goes back to its resting passive state rather
			// than End.
			state = Skill.State.Passive;
			return;
		}

		WeaponManager.ReturnValue ret = weaponManager.Fire(identifier, identifierTarget, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);
		playLogger.LogAttack(identifier, ret.damage);

		state = Skill.State.Passive;
	}
}
