/*
 * A turret based on SkillWall that counts its turns and, on the turn equal to the ability's
 * Destroy value, fires an explosion weapon at itself.
 */
using System;
using UnityEngine;

public class SkillTurret : SkillWall
{
    protected override void SetType()
    {
        type = Skill.Type.Turret;
    }
    
    protected override void OnActionTurn()
    {
        if (ability == null ||
            weaponManager == null ||
            identifier == null ||
            playLogger == null)
            return;

        // Example: with a Destroy value of 3 it explodes on the third turn, when DieRemainTurn
        // returns 0.
        ++turn;
        if (turn != ability.GetValue((int)ValueIndex.Destroy))
            return;

        WeaponManager.ReturnValue ret = weaponManager.Fire(identifier, identifier, Weapon.Kind.SkillExplosion01, int.MaxValue, null, WeaponManager.FireState.Immediate);
        playLogger.LogAttack(identifier, ret.damage);
    }

    public override int DieRemainTurn()
    {
        return ability.GetValue((int)ValueIndex.Destroy) - turn;
    }

    enum ValueIndex
    {
        Destroy = 1,
    }
}
