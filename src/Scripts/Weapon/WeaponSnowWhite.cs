/*
 * A projectile held at the shooter's weapon point until the shooter's current animation reaches
 * 0.64 of its normalized time. It is then released under WeaponManager and flies level at speed 10
 * toward where the target stood. It clears itself on collision, or if the target dies after
 * release.
 */
using System;
using UnityEngine;

public class WeaponSnowWhite : Weapon
{
    private const float FireTime = 0.64f;

    private float speed;

    private Vector3 attackedPosition = Vector3.zero;

    private AnimatorUnit animatorUnit;

    private WeaponManager weaponManager;
    protected override void SetType()
    {
        this.type = Weapon.Type.SnowWhite;
    }

    protected override void OnInit()
    {
        this.weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
        if (this.weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        this.speed = 10f;
    }

    protected override void OnFireInit()
    {
        this.animatorUnit = this.identifier.GetComponent<AnimatorUnit>();
        if (this.animatorUnit == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    protected override void OnFire()
    {
        Transform transform = this.identifier.transform.FindChild("Object/Weapon");
        if (transform == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        base.transform.position = transform.position;
        // Parenting makes the projectile follow the weapon point while the attack animation plays.
        base.transform.parent = transform;
        this.attackedPosition = this.identifierAttacked.transform.position;
        this.attackedPosition.y = base.transform.position.y;
    }

    protected override void OnFixedUpdate()
    {
        // At 0.64 or later the projectile is moved under WeaponManager so it no longer follows the
        // shooter; this reparenting repeats on each step after release.
        if (this.animatorUnit.GetCurrentNormalizedTime() < FireTime)
        {
            return;
        }
        base.transform.parent = this.weaponManager.transform;
        if (this.identifierAttacked == null || this.identifierAttacked.TheState == Identifier.State.Die)
        {
            this.ClearLive();
            return;
        }
        base.transform.position = Vector3.MoveTowards(base.transform.position,
            this.attackedPosition,
            Time.fixedDeltaTime * this.speed);
    }

    public override void Collide()
    {
        this.ClearLive();
    }
}
