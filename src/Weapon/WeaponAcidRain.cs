/*
 * Acid-rain shot that starts at the attacker and moves in a straight line at 3 units per second
 * toward where the target stood when fired. It ends on Collide or when the target is gone or dead.
 */
using System;
using UnityEngine;

public class WeaponAcidRain : Weapon {

    private float speed = 0.0f;
    private Vector3 attackedPosition = Vector3.zero;

    protected override void SetType() {
        type = Type.AcidRain;

        effectType = Effect.Type.AcidRainDamaged;
    }

    protected override void OnInit() {
        speed = 3.0f;
    }

    protected override void OnFire() {
        transform.position = identifier.transform.position;
        // The target position is taken once, so later target movement is not followed.
        attackedPosition = identifierAttacked.transform.position;
    }

    protected override void OnFixedUpdate() {
        if (null == identifierAttacked || Identifier.State.Die == identifierAttacked.TheState) {
            ClearLive();
            return;
        }

        transform.position = Vector3.MoveTowards(transform.position, attackedPosition, Time.fixedDeltaTime * speed);
    }

    public override void Collide() {
        ClearLive();
    }
}
