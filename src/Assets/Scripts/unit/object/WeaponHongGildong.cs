using UnityEngine;

/// <summary>
/// Flies to the target, then waits for the attacker's attack animation to reach RaiseTime before
/// lifting the target along an arc. It ends when the arc finishes.
/// </summary>
public class WeaponHongGildong : Weapon
{
    // 내부 상수.
    const float RaiseTime = 0.4f;                                                   // 들어올리는 시간.
    const float Height = 1.0f;                                                      // 높이.
    const float ArcMoveSpeed = 8.0f;                                                // 아크 이동 속도.

    // 선언.
    float speed;                                                                    // 이동 속도.
    SubState subState;                                                              // 서브 상태.
    AnimatorUnit animatorUnit;                                                      // 에니메이션 유닛.
    GameWnd gameWnd;                                                                // 게임 윈도우.
    ArcMover arcMover = new ArcMover();                                             // 아크 이동자.
    Vector3 attackedPosition = Vector3.zero;                                        // 공격 당한 캐릭터의 위치.

    // 무기타입을 세팅한다.
    protected override void SetType()
    {
        type = Type.HongGildong;
    }

    // 초기화한다.
    protected override void OnInit()
    {
        // 탑 윈도우를 찾는다.
        TopWnd topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
        if(topWnd == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // 게임 윈도우를 찾는다.
        gameWnd = (topWnd.FindChild(WndType.Game) as GameWnd);
        if(gameWnd == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        effectType = Effect.Type.None;

        speed = 10.0f;
    }

    // 공격시 이펙트가 만들어진다.
    protected override void OnFire()
    {
        // 필요한 정보가 없다면.
        if(identifier == null || gameWnd == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // 공격 위치를 찾는다.
        Transform transformWeapon = identifier.transform.FindChild("Object/Weapon");
        if(transformWeapon == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        // 무기의 위치를 공격 캐릭터의 위치로 세팅한다.
        transform.position = transformWeapon.position;
        transform.eulerAngles = identifier.transform.eulerAngles;

        // 공격 당한 캐릭터의 위치를 가져온다.
        attackedPosition = identifierAttacked.transform.position;
        // The height is flattened to the weapon's own, so the flight stays level.
        attackedPosition.y = transform.position.y;

        // 공격 캐릭터의 공격력을 찾는다.
        Ability ability = identifier.GetComponent<Ability>();
        if(ability == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        // 원래의 공격력 및 체력을 변경하게 알려준다.
        gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);

        // 이동을 시킨다.
        subState = SubState.ProcessMove;
    }

    // 고정된 업데이트 함수.
    protected override void OnFixedUpdate()
    {
        if(subState == SubState.ProcessMove)
        {
            OnProcessMove();
        }
        else if(subState == SubState.ActionPrepare)
        {
            OnActionPrepare();
        }
        else if(subState == SubState.ProcessAnimation)
        {
            OnProcessAnimation();
        }
        else if(subState == SubState.ProcessArc)
        {
            OnProcessArc();
        }
    }

    // 이동을 처리한다.
    void OnProcessMove()
    {
        // 공격 당한 캐릭터가 없거나, 사망한 경우.
        if(identifierAttacked == null || identifierAttacked.TheState == Identifier.State.Die)
        {
            ClearLive();
            return;
        }

        // MoveTowards moves a fixed distance: 10 * 0.02 = 0.2 units per step at a 0.02 fixed step,
        // stopping at attackedPosition. Only Collide leaves this state.
        transform.position = Vector3.MoveTowards(transform.position, attackedPosition, Time.fixedDeltaTime * speed);
    }

    // 액션 준비.
    void OnActionPrepare()
    {
        // 공격 캐릭터가 없다면.
        if(identifier == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // 에니메이션 유닛을 가져온다.
        animatorUnit = identifier.GetComponent<AnimatorUnit>();
        // If the animator is missing, the state stays ActionPrepare and retries every step.
        if(animatorUnit == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        // 에니메이션 처리 상태로 변경한다.
        subState = SubState.ProcessAnimation;
    }

    // 에니메이션 처리를 한다.
    void OnProcessAnimation()
    {
        // 에니메이션 유닛이 없다면.
        if(animatorUnit == null || identifierAttacked == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // 공격 에니메이션이 아니라면.
        if(!animatorUnit.IsAnimation(AnimatorUnit.State.Attack))
        {
            return;
        }

        // 현재 진행 정규화 타임을 가져온다.
        if(animatorUnit.GetCurrentNormalizedTime() < RaiseTime)
        {
            return;
        }

        arcMover.OffSet = new Vector3(0.0f, 0.3f, 0.0f);
        arcMover.SetInfo(identifierAttacked.transform, identifierAttacked.transform.position, ArcMoveSpeed, false);

        // 수직 호 상태로 변경한다.
        subState = SubState.ProcessArc;
    }

    // 수직 호 처리를 한다.
    void OnProcessArc()
    {
        // Update returns true while the arc is still running.
        if(arcMover.Update())
        {
            return;
        }

        ClearLive();
        subState = SubState.None;
    }

    // 충돌처리.
    public override void Collide()
    {
        // Contact only changes the state; the lift happens over later fixed steps.
        subState = SubState.ActionPrepare;
    }

    // 서브 상태.
    enum SubState
    {
        None,                                                                       // 없음.
        ProcessMove,                                                                // 이동 처리.
        ActionPrepare,                                                              // 액션 준비.
        ProcessAnimation,                                                           // 에니메이션 처리.
        ProcessArc,                                                                 // 수직 호 처리.
    }
}
