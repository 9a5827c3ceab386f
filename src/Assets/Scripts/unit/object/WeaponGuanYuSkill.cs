using UnityEngine;

/// <summary>
/// The skill flies to the target and adds BuffGuanYu on contact. It may then push the target to an
/// empty cell along the attack line, fires SkillExplosion01, and ends once the particle finishes.
/// </summary>
public class WeaponGuanYuSkill : Weapon
{
    // 내부 상수.
    const float PushSpeed = 6.0f;                                                   // 밀리는 속도.

    // 선언.
    float speed;                                                                    // 이동 속도.
    int targetMapIndex;                                                             // 타겟 맵 인덱스.
    SubState subState;                                                              // 서브 상태.
    ParticleSystem particle;                                                        // 파티클.
    Vector3 attackedPosition = Vector3.zero;                                        // 공격 당한 캐릭터의 위치.

    // 매니져.
    UnitManager  unitManager;                                                       // 유닛 매니져.
    BuffManager  buffManager;                                                       // 버프 매니져.
    WeaponManager weaponManager;                                                    // 무기 매니져.
    PlayLogger   playLogger;                                                        // 플레이 로거.

    // 무기타입을 세팅한다.
    protected override void SetType()
    {
        type = Type.GuanYuSkill;
    }

    // 초기화한다.
    protected override void OnInit()
    {
        // 유닛 매니져를 찾는다.
        unitManager   = UtilManager.Instance.FindComponent<UnitManager>  ("UnitManager");
        if(unitManager == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // 버프 매니져를 찾는다.
        buffManager   = UtilManager.Instance.FindComponent<BuffManager>  ("BuffManager");
        if(buffManager == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        // 파티클을 찾는다.
        particle = transform.GetComponentInChildren<ParticleSystem>();
        if(particle == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        // 무기 매니져를 찾는다.
        weaponManager = UtilManager.Instance.FindComponent<WeaponManager>("WeaponManager");
        if(weaponManager == null)
        {
            CLog.Instance.ErrorLog(4);
            return;
        }

        // 플레이 로거를 찾는다.
        playLogger    = UtilManager.Instance.FindComponent<PlayLogger>   ("PlayLogger");
        if(playLogger == null)
        {
            CLog.Instance.ErrorLog(5);
            return;
        }

        speed = PushSpeed;
        effectType = Effect.Type.None;
    }

    // 공격시 이펙트가 만들어진다.
    protected override void OnFire()
    {
        // 공격 위치를 찾는다.
        Transform transformSkill = identifier.transform.FindChild("Object/Skill");
        if(transformSkill == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // 무기의 위치를 공격 캐릭터의 위치로 세팅한다.
        transform.position = transformSkill.position;
        transform.eulerAngles = identifier.transform.eulerAngles;

        // 공격 당한 캐릭터의 위치를 가져온다.
        attackedPosition = identifierAttacked.transform.position;
        // The height is flattened to the weapon's own, so the approach stays horizontal.
        attackedPosition.y = transform.position.y;

        // 이동을 시킨다.
        subState = SubState.ProcessMove;
    }

    // 고정된 업데이트 함수.
    protected override void OnFixedUpdate()
    {
        // ProcessMove has no exit of its own; only Collide moves the state on.
        if(subState == SubState.ProcessMove)
        {
            OnProcessMove();
        }
        else if(subState == SubState.ActionPrepare)
        {
            OnActionPrepare();
        }
        else if(subState == SubState.ProcessPush)
        {
            OnProcessPush();
        }
        else if(subState == SubState.ActionFire)
        {
            OnActionFire(); 
        }
        else if(subState == SubState.ProcessParticle)
        {
            OnProcessParticle();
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

        // The target is re-read every step, so the weapon chases a moving target.
        attackedPosition = identifierAttacked.transform.position;
        attackedPosition.y = transform.position.y;
        
        // Lerp covers a share of the remaining gap, not a fixed distance. At a 0.02 fixed step
        // that is 0.02 * 6 = 0.12 of the gap per step.
        transform.position = Vector3.Lerp(transform.position, attackedPosition, Time.fixedDeltaTime * speed);
    }

    // 액션 준비.
    void OnActionPrepare()
    {
        // 필요한 정보가 없다면.
        if(identifierAttacked == null || unitManager == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // 리더라면.
        if(identifierAttacked.IsLeader())
        {
            // 액션 발사 상태로 변경한다.
            subState = SubState.ActionFire;
            return;
        }

        // 빈 영역의 맵 인덱스를 찾는다.
        targetMapIndex = FindEmptyMapIndex();
        // A result of -1 or the target's own cell means there is no room to push.
        if(targetMapIndex == -1 || targetMapIndex == identifierAttacked.MapIndex)
        {
            subState = SubState.ActionFire;
            return;
        }

        // 유닛 매니져에 위치변경을 요청한다.
        if(!unitManager.MapIndex.Change(identifierAttacked.MapIndex, targetMapIndex))
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        // 출발지 맵 인덱스 갱신.
        identifierAttacked.UpdateDepartureMapIndex();
        subState = SubState.ProcessPush;
    }

    // 빈 맵 인덱스를 찾는다.
    int FindEmptyMapIndex()
    {
        // The index difference gives the push direction. Only 1, -1, 6 and -6 pick a starting
        // cell.
        int value = (identifierAttacked.MapIndex - identifier.MapIndex);
        int column = -1;

        // 동쪽으로 밀림.
        if(value == 1)
        {
            // This is the last index of the target's row. For example, with Width 5 and index 7:
            // (7/5 + 1) * 5 - 1 = 9.
            column = (identifierAttacked.MapIndex / MapManager.Width + 1) * MapManager.Width - 1;
        }

        // 서쪽으로 밀림.
        else if(value == -1)
        {
            // This is the first index of the target's row.
            column = identifierAttacked.MapIndex / MapManager.Width * MapManager.Width;
        }

        // 북쪽으로 밀림.
        else if(value == 6)
        {
            column = 30 + identifierAttacked.MapIndex % MapManager.Width;
        }

        // 남쪽으로 밀림.
        else if(value == -6)
        {
            column = identifierAttacked.MapIndex % MapManager.Width;
        }

        const int MaxCount = 6;
        // Starting from the far end, each try moves one cell back toward the target. It returns
        // the first empty cell, or the target's own cell if that is reached first.
        for(int i = 0; i < MaxCount; i++)
        {
            if(unitManager.MapIndex.IsEmpty(column))
            {
                return column;
            }

            else if(identifierAttacked.MapIndex == column)
            {
                return column;
            }

            // Subtracting the direction steps back toward the attacker: for east (1) the column
            // decreases.
            column -= value;
        }

        return -1;
    }

    // 밀기를 처리한다.
    void OnProcessPush()
    {
        if(identifierAttacked == null)
        {
            ClearLive();
            return;
        }

        Vector3 targetPosition = MapManager.GetPosition(targetMapIndex);
        // This uses the same Lerp share as the approach, and the skill object follows so it stays
        // on the pushed unit.
        Vector3 currentPosition = Vector3.Lerp(identifierAttacked.transform.position, targetPosition, Time.fixedDeltaTime * PushSpeed);
        
        if(!UtilManager.Instance.IsEqual(currentPosition, targetPosition))
        {
            identifierAttacked.transform.position = currentPosition;

            // 스킬 캐릭터를 밀리는 캐릭터를 따라간다.
            transform.position = currentPosition;
            return;
        }

        // Snaps exactly onto the cell once IsEqual matches, since Lerp alone only closes in
        // without arriving.
        identifierAttacked.transform.position = targetPosition;
        
        // 액션 발사 상태로 변경한다.
        subState = SubState.ActionFire;
    }

    // 액션 발사.
    void OnActionFire()
    {
        // 필요한 정보가 없다면.
        if(weaponManager == null || playLogger == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // 스킬 폭발 공격을 요청한다.
        WeaponManager.ReturnValue returnValue = weaponManager.Fire(identifier, identifierAttacked, Weapon.Kind.SkillExplosion01, MaxFireBackCount, transform);
        playLogger.LogAttack(identifier, returnValue.damage);

        // 파티클 처리 상태로 변경한다.
        subState = SubState.ProcessParticle;
    }

    // 파티클 처리를 한다.
    void OnProcessParticle()
    {
        // 파티클이 없다면.
        if(particle == null)
        {
            return;
        }

        // 파티클이 끝나지 않은 경우는 기다린다.
        if(particle.IsAlive())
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

        // 이동 공격을 받지 않았다면.
        if(buffManager.IsMoveByWeapon(identifierAttacked.Id) == false)
        {
            buffManager.Add<BuffGuanYu>(identifier, identifierAttacked.gameObject, true);
            subState = SubState.ActionFire;
            return;
        }

        // 밀기가 불가능 한 경우면.
        if(buffManager.IsCanPush(identifierAttacked.Id) == false)
        {
            buffManager.Add<BuffGuanYu>(identifier, identifierAttacked.gameObject, true);
            subState = SubState.ActionFire;
            return;
        }

        buffManager.Add<BuffGuanYu>(identifier, identifierAttacked.gameObject, true);
        subState = SubState.ActionPrepare;
    }

    // 데미지 텍스트 사용 여부 반환.
    public override bool IsDamagedText()
    {
        // 스킬 무기인 경우는 자체적으로 제어한다.
        return false;
    }

    // 서브 상태.
    enum SubState
    {
        None,                                                                       // 없음.
        ProcessMove,                                                                // 이동 처리.
        ActionPrepare,                                                              // 액션 준비.
        ProcessPush,                                                                // 밀기 처리.
        ActionFire,                                                                 // 액션 발사.
        ProcessParticle,                                                            // 파티클 처리.
    }
}
