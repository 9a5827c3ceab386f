/*
 * Thrown shell that leaves the attacker's Object/Weapon point with that point's rotation and flies
 * on an ArcMover arc at speed 8 with a 0.7 rise. While it flies, the attacker's
 * Object/WeaponAngryMan child is hidden. It is shown again when the shot collides or the target
 * dies, so the held shell reappears. Firing also spawns an AngryManAttack effect at the launch
 * point.
 */
using System;
using UnityEngine;

public class WeaponAngryMan : Weapon {

    protected float speed = 0.0f;

    protected Transform transformShell = null;
    protected Effect effect = null;
    protected EffectManager effectManager = null;

    protected ArcMover arcMover = new ArcMover();

    protected override void SetType() {
        type = Type.AngryMan;
    }

    protected override void OnInit() {

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (null == effectManager) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

        speed = 8.0f;
    }

    protected override void OnFire() {

        transformShell = identifier.transform.FindChild("Object/WeaponAngryMan");
        if (null == transformShell) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }
        // Hides the shell the attacker is holding while the thrown copy is in the air.
        transformShell.gameObject.SetActive(false);

        Transform transformPoint = identifier.transform.FindChild("Object/Weapon");
        if (null == transformPoint) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

        transform.eulerAngles = new Vector3(transformPoint.eulerAngles.x, transformPoint.eulerAngles.y, transformPoint.eulerAngles.z);
        transform.position = new Vector3(transformPoint.position.x, transformPoint.position.y, transformPoint.position.z);

        // Must be set before SetInfo, because SetInfo builds the raised midpoint from the current
        // bending.
        arcMover.Bending = new Vector3(0.0f, 0.7f, 0.0f);
        arcMover.SetInfo(transform, identifierAttacked.transform.position, speed);

        effectManager.Create(Effect.Type.AngryManAttack, transformPoint, null, true, true);
    }

    protected override void OnFixedUpdate() {
        if (null == identifierAttacked || Identifier.State.Die == identifierAttacked.TheState) {
            // Restores the held shell before ending, as Collide does.
            if (null != transformShell) transformShell.gameObject.SetActive(true);
            ClearLive();
            return;
        }

        // Arrival reported by Update is ignored; the flight ends only through Collide or the
        // target's death.
        arcMover.Update();
    }

    public override void Collide() {
        if (null == transformShell) {
            ClearLive();
            return;
        }

        transformShell.gameObject.SetActive(true);
        ClearLive();
    }
}
