/*
 * Archer-derived skill that swaps the skill type and fires one immediate Skill01 attack, logging
 * damage.
 */
using UnityEngine;


public class SkillCrossbowman : SkillArcher
{
    protected override void SetType()
    {
        // Skill type.
        type = Skill.Type.Crossbowman;
    }

    /// <summary>
    /// Uses the weaponManager, identifierTarget and playLogger set up by SkillArcher, which must
    /// exist first.
    /// </summary>
    protected override void OnFire()
    {
        // Immediate.
        WeaponManager.ReturnValue ret = weaponManager.Fire(identifier, identifierTarget, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);

        // Report to PlayLoger.
        playLogger.LogAttack(identifier, ret.damage);

        // Skill is done.
        state = Skill.State.End;
    }
}
