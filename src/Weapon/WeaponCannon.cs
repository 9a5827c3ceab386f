/*
 * Cannon ball launched from the attacker's Object/Weapon point with that point's rotation. It
 * flies on an ArcMover arc at speed 5 with the default 1.5 rise toward the target's position at
 * fire time. The flight ends only on Collide or when the target is gone or dead, and the ArcMover
 * arrival result is not used.
 */
using System;
using UnityEngine;

public class WeaponCannon : Weapon {

    protected float speed = 0.0f;
    protected float start = 0.0f;
    protected float length = 0.0f;
 
    protected Vector3 offset = new Vector3(0, 1.2f, 0.5f);

    protected ArcMover arcMover = new ArcMover();

    protected override void SetType() {
        type = Type.Cannon;
    }

    protected override void OnInit() {
        speed = 5.0f;
    }

    protected override void OnFire() {
        
        Transform transformPoint = identifier.transform.FindChild("Object/Weapon");
        if (null == transformPoint) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

        transform.position = transformPoint.position;
        transform.eulerAngles = transformPoint.eulerAngles;
        // No Bending is set, so ArcMover's default upward rise shapes the path.
        arcMover.SetInfo(transform, identifierAttacked.transform.position, speed);
    }

    protected override void OnFixedUpdate() {
        if (null == identifierAttacked || Identifier.State.Die == identifierAttacked.TheState) {
            ClearLive();
            return;
        }

        arcMover.Update();
    }

    public override void Collide() {
        ClearLive();
    }
}
