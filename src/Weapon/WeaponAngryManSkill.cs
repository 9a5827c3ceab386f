/*
 * Skill shot fired from the attacker's Object/Skill point, facing the attacker's direction. It
 * slides level at 10 units per second toward the target's position at fire time and ends on
 * Collide or when the target is gone or dead.
 */
using System;
using UnityEngine;

public class WeaponAngryManSkill : Weapon {

    protected float speed = 0.0f;
    protected Vector3 attackedPosition = Vector3.zero;

    protected override void SetType() {
        type = Type.AngryManSkill;
    }

    protected override void OnInit() {
        speed = 10.0f;
    }

    protected override void OnFire() {
        Transform transformPoint = identifier.transform.FindChild("Object/Skill");
        if (null == transformPoint) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

        transform.position = transformPoint.position;
        transform.eulerAngles = identifier.transform.eulerAngles;
        attackedPosition = identifierAttacked.transform.position;
        // Flattens the aim to the launch height so the shot travels horizontally.
        attackedPosition.y = transform.position.y;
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
