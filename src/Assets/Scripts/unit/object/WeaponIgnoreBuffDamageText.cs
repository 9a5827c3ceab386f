/*
 * An archer-style projectile with no hit effect that flies from the attacker to the target, with
 * both points raised by 0.5; unlike its NotDamageText sibling, it keeps the inherited damage text
 * setting.
 */
using UnityEngine;

public class WeaponIgnoreBuffDamageText : WeaponArcher
{
    // 무기타입을 세팅한다.
    protected override void SetType()
    {
        type = Type.IgnoreBuffDamageText;
    }

    // 초기화 한다.
    protected override void OnInit()
    {
        effectType = Effect.Type.None;
        speed = 10.0f;
    }

    // 공격시 이펙트가 만들어진다.
    protected override void OnFire()
    {
        // 공격 위치.
        transform.position         = new Vector3(identifier.transform.position.x, identifier.transform.position.y + 0.5f, identifier.transform.position.z);
        // Copies the attacker's heading so the projectile points the same way.
        transform.eulerAngles      = identifier.transform.eulerAngles;

        // 도착 위치.
        attackedPosition           = new Vector3(identifierAttacked.transform.position.x, identifierAttacked.transform.position.y + 0.5f, identifierAttacked.transform.position.z);
    }
}
