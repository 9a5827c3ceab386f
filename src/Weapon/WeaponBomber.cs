/*
 * Bomber shot that uses WeaponArcher's straight flight at speed 14 with the Bomber hit effect. It
 * launches from the attacker's root raised by OffsetY instead of the Weapon child point, and aims
 * OffsetY above the target.
 */
using System;
using UnityEngine;

public class WeaponBomber : WeaponArcher {

    protected override void SetType() {
        type = Type.Bomber;

        effectType = Effect.Type.Bomber;
    }

    protected override void OnInit() {
        speed = 14.0f;
    }

    protected override void OnFire() {
        transform.position = new Vector3(identifier.transform.position.x, identifier.transform.position.y + OffsetY, identifier.transform.position.z);
        transform.eulerAngles = identifier.transform.eulerAngles;
        attackedPosition = identifierAttacked.transform.position;
        attackedPosition.y += OffsetY;

        // Faces the target at launch, before the first fixed step re-aims it.
        transform.LookAt(attackedPosition);
    }
}
