using UnityEngine;

/// <summary>
/// Missile launched from the attacker's rack. The rack is hidden at launch and shown again once the
/// arc ends and the attacker is back in Idle.
/// </summary>
public class WeaponMissileBase : Weapon
{
    /// 게임오브젝트 이름.
    const string GameObjectNameMissileBase = "MissileBase";                         // MissileBase.

    // 선언.
    float speed;                                                                    // 이동 속도.
    Transform transformMissileBase;                                                 // 미사일 거치대 트랜스폼.
    AnimatorUnit animatorUnit;                                                      // 에니메이션 유닛.
    Transform transformWeapon;                                                      // 무기 트랜스폼.
    ArcMover arcMover = new ArcMover();                                             // 아크 이동자.

    // 무기타입을 세팅한다.
    protected override void SetType()
    {
        type = Type.MissileBase;
    }

    // 초기화한다.
    protected override void OnInit()
    {
        speed = 7.0f;
    }

    // 발사 준비.
    protected override void OnFireInit()
    {
        // 무기 캐릭터가 없다면.
        if(identifier == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // 무기 캐릭터로 가져온다.
        animatorUnit = identifier.GetComponent<AnimatorUnit>();
        if(animatorUnit == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        // 무기 오브젝트를 가져온다.
        transformWeapon = transform.FindChild(GameObjectNameMissileBase);
        if(transformWeapon == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }
    }

    // 공격시 이펙트가 만들어진다.
    protected override void OnFire()
    {
        // 미사일 거치대 위치 찾는다.
        transformMissileBase = identifier.transform.FindChild("Object/WeaponMissileBase");
        if(transformMissileBase == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // 공격 위치를 찾는다.
        Transform transformPosition = identifier.transform.FindChild("Object/Weapon");
        if(transformPosition == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        // 무기의 위치를 발사체의 위치로 세팅한다.
        transform.position = transformPosition.position;

        // 미사일 거치대를 치운다.
        transformMissileBase.gameObject.SetActive(false);

        // 방향을 적용한다.
        transform.eulerAngles = identifier.transform.eulerAngles;

        // 아크 이동을 시작한다.
        arcMover.SetInfo(transform, identifierAttacked.transform.position, speed, true);
    }

    // 고정된 업데이트 함수.
    protected override void OnFixedUpdate()
    {
        // 필드에 있지 않은 경우.
        if(identifier.TheState != Identifier.State.Field)
        {
            ClearLive();
            return;
        }

        if(arcMover.Update())
        {
            return;
        }

        // 대기 에니메이션이 아니면.
        if(!animatorUnit.IsAnimation(AnimatorUnit.State.Idle))
        {
            return;
        }

        // 미사일 거치대를 다시 보여준다.
        transformMissileBase.gameObject.SetActive(true);

        ClearLive();
    }

    // 충돌처리.
    public override void Collide()
    {
        // 무기 캐릭터가 없다면.
        if(transformWeapon == null)
        {
            return;
        }

        // 무기를 보이지 않게 한다.
        transformWeapon.gameObject.SetActive(false);
    }

    // 상태.
    enum State
    {
        ActionSetAnimation,                                                         // 에니메이션 설정 액션.
        ProcessMove,                                                                // 이동 처리.
    }
}
