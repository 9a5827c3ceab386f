/*
 * An archer projectile that starts at the attacker's Object/Weapon child and flies level toward
 * the target's position.
 */
using UnityEngine;

public class WeaponMerchant : WeaponArcher
{
    // 무기타입을 세팅한다.
    protected override void SetType()
    {
        type = Type.Merchant;
    }

    // 공격시 이펙트가 만들어진다.
    protected override void OnFire()
    {
        // 공격 위치.
        Transform transformWeapon = identifier.transform.FindChild("Object/Weapon");
        if(transformWeapon == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        transform.position         = transformWeapon.position;
        transform.eulerAngles      = identifier.transform.eulerAngles;

        // 도착 위치.
        attackedPosition           = identifierAttacked.transform.position;
        // Lowers or raises the target point to the launch height so the flight stays horizontal.
        attackedPosition.y         = transform.position.y;
    }
}
