/*
 * Straight arrow fired from the attacker's Object/Weapon point toward a spot OffsetY above the
 * target's position at fire time. It moves at 20 units per second and turns to face that spot each
 * step. It ends on Collide or when the target is gone or dead, and several subclasses reuse this
 * movement.
 */
using System;
using UnityEngine;

public class WeaponArcher : Weapon {

    /// <summary>
    /// Height added to aim points, also used by WeaponBomber and WeaponBikerSkillExplosion.
    /// </summary>
    protected const float OffsetY = 0.5f;

    protected float speed = 0.0f;
    protected Vector3 attackedPosition = Vector3.zero;

    protected override void SetType() {
        type = Type.Archer;
    }

    protected override void OnInit() {
        speed = 20.0f;
    }

    protected override void OnFire() {
        if (null == identifier || null == identifierAttacked) {
            MonoSingleton<CLog>.Instance.ErrorLog(1); return;
        }

        Transform transformPoint = identifier.transform.FindChild("Object/Weapon");
        if (null == transformPoint) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

        transform.position = transformPoint.position;
        transform.eulerAngles = identifier.transform.eulerAngles;
        attackedPosition = identifierAttacked.transform.position;
        // Aims half a unit above the target's origin instead of at its feet.
        attackedPosition.y = identifierAttacked.transform.position.y + OffsetY;
    }

    protected override void OnFixedUpdate() {
        if (null == identifierAttacked || Identifier.State.Die == identifierAttacked.TheState) {
            ClearLive();
            return;
        }

        transform.position = Vector3.MoveTowards(transform.position, attackedPosition, Time.fixedDeltaTime * speed);
        // Re-aims every step so the arrow keeps pointing along its path.
        transform.LookAt(attackedPosition);
    }

    public override void Collide() {
        ClearLive();
    }
}
