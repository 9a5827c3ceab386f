/*
 * Explosion follow-up that reuses WeaponArcher's straight flight at speed 20. It flies from the
 * caller transform in argument 6 to the target, with both points raised by OffsetY. On Collide it
 * adds a BuffBiker from the attacker to the target and ends.
 */
using System;
using UnityEngine;

public class WeaponBikerSkillExplosion : WeaponArcher {

    private BuffManager buffManager = null;

    protected override void SetType() {
        type = Type.BikerSkillExplosion;
    }

    protected override void OnInit() {

        buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
        if (null == buffManager) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

        speed = 20.0f;
    }

    protected override void OnFire() {
        // Without a caller there is no start point, so the shot ends immediately.
        if (null == callerTransform) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            ClearLive();
            return;
        }
            
        // Unlike WeaponArcher, the start rotation is not set here; the flight only moves position.
        transform.position = new Vector3(callerTransform.position.x, callerTransform.position.y + OffsetY, callerTransform.transform.position.z);
        attackedPosition = new Vector3(identifierAttacked.transform.position.x, identifierAttacked.transform.position.y + OffsetY, identifierAttacked.transform.position.z);
    }

    public override void Collide() {
        if (null == buffManager) { return; }

        buffManager.Add<BuffBiker>(identifier, identifierAttacked.gameObject, true);
        ClearLive();

    }
}
