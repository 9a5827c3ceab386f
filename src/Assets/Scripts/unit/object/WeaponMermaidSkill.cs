using UnityEngine;

/// <summary>
/// Travels to the target, then arcs it onto the tile at its current map index, but only if it can
/// be pushed and was moved by a weapon. Ends when the arc completes.
/// </summary>
public class WeaponMermaidSkill : Weapon
{
    // 선언.
    float speed;                                                                    // 이동 속도.
    SubState subState;                                                              // 서브 상태.
    Identifier  identifierTile;                                                     // 식별자 타일.
    Vector3 attackedPosition = Vector3.zero;                                        // 공격 당한 캐릭터의 위치.
    ArcMover arcMover = new ArcMover();                                             // 호 이동자.

    // 매니져.
    MapManager mapManager;                                                          // 맵 매니져.
    BuffManager buffManager;                                                        // 버프 매니져.

    // 무기타입을 세팅한다.
    protected override void SetType()
    {
        type = Type.MermaidSkill;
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

        mapManager    = UtilManager.Instance.FindComponent<MapManager>   ("MapManager");
        if(mapManager == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        // 버프 매니져를 찾는다.
        buffManager   = UtilManager.Instance.FindComponent<BuffManager>  ("BuffManager");
        if(buffManager == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        // The same speed drives both the approach and the arc.
        speed = 5.2f;
    }

    // 공격시 이펙트가 만들어진다.
    protected override void OnFire()
    {
        // 필요한 인수 정보가 없으면.
        if(identifier == null || identifierAttacked == null)
        {
            return;
        }

        // 무기의 위치를 공격 캐릭터의 위치로 세팅한다.
        transform.position    = identifier.transform.position;

        // 공격 당한 캐릭터의 위치를 가져온다.
        attackedPosition      = identifierAttacked.transform.position;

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
        else if(subState == SubState.ProcessArcMove)
        {
            OnProcessArcMove();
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

        // Moves 5.2 * 0.02 = 0.104 units per step at a 0.02 fixed step. Only Collide leaves this
        // state.
        transform.position = Vector3.MoveTowards(transform.position, attackedPosition, Time.fixedDeltaTime * speed);
    }

    // 액션 준비.
    void OnActionPrepare()
    {
        // 필요한 정보가 없다면.
        if(identifier == null || identifierAttacked == null || mapManager == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // 공격 당한 캐릭터가 없는 경우.
        if(identifierAttacked == null)
        {
            ClearLive();
            return;
        }

        // 맵 인덱스의 타일 정보를 가져온다.
        identifierTile = mapManager.FindIdentifier(identifierAttacked.MapIndex);
        if(identifierTile == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        // 아크 이동 정보를 세팅한다.
        arcMover.OffSet = new Vector3(0.0f, 0.1f, 0.0f);
        arcMover.SetInfo(identifierAttacked.transform, identifierTile.transform.position, speed, false);

        // 아크 이동 처리 상태로 변경한다.
        subState = SubState.ProcessArcMove;
    }

    // 아크 이동 처리를 한다.
    void OnProcessArcMove()
    {
        // 타겟이 없으면 처리하지 않는다.
        if(identifierAttacked == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // Update returns true while the arc is still running.
        if(arcMover.Update())
        {
            return;
        }

        ClearLive();
    }

    // 충돌처리.
    public override void Collide()
    {
        // 필요한 정보가 없다면.
        if(buffManager == null || identifierAttacked == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // 밀기가 불가능한 상태이면.
        if(buffManager.IsCanPush(identifierAttacked.Id) == false)
        {
            ClearLive();
            return;
        }

        // 이동 공격을 받지 않았다면.
        if(buffManager.IsMoveByWeapon(identifierAttacked.Id) == false)
        {
            ClearLive();
            return;
        }

        subState = SubState.ActionPrepare;
    }

    // 서브 상태.
    enum SubState
    {
        None,                                                                       // 없음.
        ProcessMove,                                                                // 이동 처리.
        ActionPrepare,                                                              // 액션 준비.
        ProcessArcMove,                                                             // 아크 이동 처리.
    }
}
