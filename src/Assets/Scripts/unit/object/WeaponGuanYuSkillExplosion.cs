/*
 * Fires a projectile from the caller transform that WeaponManager.Fire receives as an argument
 * toward the attacked unit, with both ends raised by 0.5, and ends its life on the first
 * collision.
 */
using UnityEngine;

public class WeaponGuanYuSkillExplosion : WeaponArcher
{
    // 무기타입을 세팅한다.
    protected override void SetType()
    {
        type = Type.GuanYuSkillExplosion;
    }

    // 초기화 한다.
    protected override void OnInit()
    {
        speed = 20.0f;
    }

    // 공격시 이펙트가 만들어진다.
    protected override void OnFire()
    {
        // Both ends of the flight come from these transforms, so if either is missing the weapon
        // ends its life instead of flying.
        if(callerTransform == null || identifierAttacked == null)
        {
            CLog.Instance.ErrorLog();
            ClearLive();
            return;
        }

        // 공격 위치.
        transform.position         = new Vector3(callerTransform.position.x, callerTransform.position.y + 0.5f, callerTransform.transform.position.z);

        // 도착 위치.
        attackedPosition           = new Vector3(identifierAttacked.transform.position.x, identifierAttacked.transform.position.y + 0.5f, identifierAttacked.transform.position.z);
    }

    // 충돌처리.
    public override void Collide()
    {
        // 종료 처리를 한다.
        ClearLive();
    }
}
