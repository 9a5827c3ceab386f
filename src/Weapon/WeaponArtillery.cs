/*
 * Artillery shell whose damage is replaced in OnFireInit with the attacker's
 * SkillArtillery.RandomDamage, overriding argument 2. The shell then flies on an ArcMover arc at
 * speed 8. It starts at the attacker's root and is shifted by the local position of the Weapon
 * child through the ArcMover offset. It ends on Collide or when the target is gone or dead.
 */
using System;
using UnityEngine;

public class WeaponArtillery : Weapon {

    private float speed = 0.0f;
    private Transform transformShell = null;

    private ArcMover arcMover = new ArcMover();

    protected override void SetType() {
        type = Type.Artillery;
    }

    protected override void OnInit() {
        speed = 8.0f;
    }

    protected override void OnFireInit() {

        if (null == identifier) { return; }

        SkillArtillery skillArtillery = identifier.GetComponent<SkillArtillery>();
        if (null == skillArtillery) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

        // Runs before OnFire, so the rolled value is what the shot carries.
        damage = skillArtillery.RandomDamage;
    }

    protected override void OnFire() {

        transformShell = identifier.transform.FindChild("Object/WeaponArtillery");
        if (null == transformShell) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }
        transformShell.gameObject.SetActive(false);

        Transform transformPoint = identifier.transform.FindChild("Object/Weapon");
        if (null == transformPoint) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

        // Rotation is copied before SetInfo because ArcMover applies the offset with a local-space
        // Translate.
        transform.eulerAngles = identifier.transform.eulerAngles;
        transform.position = identifier.transform.position;

        // Must be set before SetInfo, which applies the offset when it records the start point.
        arcMover.OffSet = transformPoint.localPosition;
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
