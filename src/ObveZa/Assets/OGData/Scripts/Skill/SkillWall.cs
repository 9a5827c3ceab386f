/*
 * Self-targeted skill: when fired it shoots its Skill01 weapon from the unit onto itself, then
 * counts turns and shoots SkillExplosion01 onto itself once the count reaches the Destroy value.
 * OnInit caches the ability, weapon manager and play logger. Both firing paths return silently if
 * any of these or the identifier is null, and both log the damage the weapon manager returns.
 */
using UnityEngine;

public class SkillWall : Skill
{
    ////////////////////////////////////////////////// private enum

    private enum ValueIndex
    {
        /// <summary>
        /// Index 0 into ability.GetValue: number of turns before the explosion.
        /// </summary>
        Destroy,
    }

    ////////////////////////////////////////////////// private var

    protected Ability ability = null;
    protected WeaponManager weaponManager = null;
    protected PlayLogger playLogger = null;

    ////////////////////////////////////////////////// constructor-destructor

    public SkillWall()
    {
    }
    
    ////////////////////////////////////////////////// public, protected function

    protected override void SetType()
    {
        type = Type.Wall;
    }

    protected override void OnInit()
    {
        //ability
        ability = GetComponent<Ability>();
        if (ability == null)
        {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        //weapon manager
        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
        if (weaponManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
        }

        //play logger
        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
        }
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillWall_GetNameTexType;
    }

    protected override void SetArguments()
    {
    }

    protected override void OnFire()
    {
        if (weaponManager == null || identifier == null || ability == null || playLogger == null) return;

        // Source and target are both this unit, and the shot is resolved immediately.
        WeaponManager.ReturnValue findReturnValue = weaponManager.Fire(identifier, identifier, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);

        MonoSingleton<SoundManager>.Instance.Play(ability.GetSoundSkillFire(), 0);

        playLogger.LogAttack(identifier, findReturnValue.damage);

        // The action ends after one shot; the turn counter keeps running through OnActionTurn.
        state = State.End;
    }

    protected override void OnActionTurn()
    {
        if (ability == null || weaponManager == null || identifier == null || playLogger == null) return;

        ++turn;

        // Equality, not >=, so the explosion happens once: with Destroy 3 it fires on the third
        // call and later calls pass this check without firing.
        if (turn != ability.GetValue((int)ValueIndex.Destroy)) return;

        WeaponManager.ReturnValue findReturnValue = weaponManager.Fire(identifier, identifier, Weapon.Kind.SkillExplosion01, int.MaxValue, null, WeaponManager.FireState.Immediate);

        playLogger.LogAttack(identifier, findReturnValue.damage);
    }

    /// <summary>
    /// Turns left before the explosion: Destroy 3 with turn 1 gives 2; zero or below once it has
    /// happened.
    /// </summary>
    public override int DieRemainTurn()
    {
        return ability.GetValue((int)ValueIndex.Destroy) - turn;
    }
}
