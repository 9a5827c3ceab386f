using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns every fired weapon: Fire creates and starts one, and FixedUpdate retires ended weapons
/// before admitting newly fired ones.
/// </summary>
public class WeaponManager : MonoBehaviour
{
    // 프리 팹.
    [SerializeField]
    GameObject[] prefabs;

    // 선언.
    int fireId;

    // 인스턴스.
    PrefabPrototypeWeapon prefabPrototype = new PrefabPrototypeWeapon();

    // 모든 무기 저장 리스트.
    List<Weapon> weapons = new List<Weapon>();

    // 추가될 무기 저장 리스트.
    List<Weapon> reserves = new List<Weapon>();

    // 공격자 좌표.
    Coordinate coordinateAttacker = new Coordinate();

    // 피 공격자 좌표.
    Coordinate coordinateDamager = new Coordinate();

    //- Public
    // 초기화 한다.
    public void Init()
    {
        // CreateWeapon parents every clone to this object, so this also destroys weapons left over
        // from a previous run.
        UtilManager.Instance.DestroyChilds(transform);
        prefabPrototype.Load(prefabs);

        weapons.Clear();
        reserves.Clear();
    }

    // 발사한다.
    public ReturnValue Fire(Identifier identifier, Identifier identifierAttacked, Weapon.Kind kind, int fireBackCount = int.MaxValue, Transform callerTransform = null, FireState state = FireState.Immediate)
    {
        // Every early return hands back damage 0 and fireId 0, and 0 is also the first id
        // GetNextFireId issues.
        ReturnValue returnValue = new ReturnValue();
        if(identifier == null)
        {
            CLog.Instance.ErrorLog(1);
            return returnValue;
        }

        // 수식 객체를 찾는다.
        Ability ability = identifier.GetComponent<Ability>();
        if(ability == null)
        {
            CLog.Instance.ErrorLog(2);
            return returnValue;
        }

        // 데미지를 가져온다.
        int damage = ability.GetComputeAttack(kind);
        if(damage == -1)
        {
            CLog.Instance.ErrorLog(3);
            return returnValue;
        }

        // 데미지 감소.
        DecreaseDamage(ref damage, identifier, identifierAttacked, ability, kind, fireBackCount);

        // 무기를 생성한다.
        Weapon weapon = CreateWeapon(identifier, kind);
        if(weapon == null)
        {
            CLog.Instance.ErrorLog(4);
            return returnValue;
        }

        // 발사 아이디를 세팅한다.
        int fireId = GetNextFireId();

        // 인수 정보를 추가한다.
        weapon.Init();
        weapon.AddArgument(identifier);
        weapon.AddArgument(identifierAttacked);
        weapon.AddArgument(damage);
        weapon.AddArgument(fireId);
        weapon.AddArgument(fireBackCount);
        weapon.AddArgument(kind);
        weapon.AddArgument(callerTransform);

        weapon.SoundType = ability.ComputeHitSound(kind);

        returnValue.damage = damage;
        returnValue.fireId = fireId;

        // 즉시 발사할 경우.
        if(state == FireState.Immediate)
        {
            weapon.Fire();
        }

        // 발사 전까지 대기시킨다.
        else
        {
            weapon.Suspend();
        }

        // 실제 적용하지 않고 리스트에 추가한다.
        reserves.Add(weapon);
        return returnValue;
    }

    // 데미지를 감소한다.
    void DecreaseDamage(ref int damage, Identifier identifier, Identifier identifierAttacked, Ability ability, Weapon.Kind kind, int fireBackCount)
    {
        // 공격 데미지가 없으면.
        if(damage == 0)
        {
            return;
        }

        // 직접 공격이 아니면.
        if(kind < Weapon.Kind.Normal01 || kind > Weapon.Kind.Normal10)
        {
            return;
        }

        // 반격 또한 여러번 공격이면.
        if(fireBackCount != 0 && fireBackCount != int.MaxValue)
        {
            return;
        }

        // 인수가 없다면.
        if(identifier == null || identifierAttacked == null || ability == null)
        {
            return;
        }

        // 공격 범위 내에 없다면.
        coordinateAttacker.SetCoordinate(identifier.MapIndex);
        coordinateDamager.SetCoordinate(identifierAttacked.MapIndex);

        int direction = coordinateDamager.X - coordinateAttacker.X;
        int temp      = coordinateDamager.Y - coordinateAttacker.Y;

        // 절대값을 구한다.
        direction = Mathf.Abs(direction);
        temp      = Mathf.Abs(temp);

        // There is no cut when the target sits exactly AttackRange cells away on the same row or
        // column. Any other offset, diagonal or nearer, is halved.
        if(direction == ability.AttackRange && temp == 0)
        {
            return;
        }
        if(temp == ability.AttackRange && direction == 0)
        {
            return;
        }

        // 마을에서,
        // 인접한 적에게 공격 타입들이면,
        // 대신에 데미지를 절반으로 나눈다.
        // (적이 성 또는 마을을 공격할 경우 및 적이 인접해 있지 않고 공격할 수 있는 모든 캐릭터 공격은 적용되지 않음.)
        damage = damage / 2;
    }

    // 무기를 생성한다.
    Weapon CreateWeapon(Identifier identifier, Weapon.Kind kind)
    {
        if(identifier == null)
        {
            return null;
        }

        // 무기 타입을 가져온다.
        Weapon.Type weaponType = identifier.GetWeaponType(kind);
        if(weaponType == Weapon.Type.None)
        {
            CLog.Instance.ErrorLog(1);
            return null;
        }

        // 프로토 타입에서 가져온다.
        GameObject clone = prefabPrototype.Clone(weaponType);
        if(clone == null)
        {
            CLog.Instance.ErrorLog(2);
            return null;
        }

        // 무기 매니져의 자식으로 등록한다.
        clone.transform.parent = transform;
        // GetComponentInChildren also checks the clone's root, so the Weapon may sit on the root
        // or on any child.
        return clone.GetComponentInChildren<Weapon>();
    }

    // 다시 발사를 한다.
    public void ReFire(int theFireId, Identifier identifier, Identifier identifierAttacked)
    {
        if(identifier == null || identifierAttacked == null)
        {
            return;
        }

        // 무기를 찾는다.
        Weapon weapon = Find(theFireId);
        if(weapon == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // 무기를 발사한다.
        weapon.ReFire(identifier, identifierAttacked);
    }

    // 고정된 업데이트 함수.
    void FixedUpdate()
    {
        // 종료된 무기를 제거한다.
        EndLiveDestrory();

        // 무기를 추가한다.
        AddReserves();
    }

    // 종료된 무기를 제거한다.
    void EndLiveDestrory()
    {
        // The return after Remove is required, because changing the list during foreach would
        // throw. As a result at most one ended weapon is removed per fixed step.
        foreach(Weapon cur in weapons)
        {
            if(cur.IsLive())
            {
                continue;
            }

            Destroy(cur.gameObject);
            weapons.Remove(cur);                                                     // 리스트에서 제거한다.
            return;
        }
    }

    // 예약 영역에 있는 무기를 추가한다..
    void AddReserves()
    {
        if(reserves.Count == 0)
        {
            return;
        }

        // This runs after EndLiveDestrory, so a weapon added this step is not checked for removal
        // until the next step.
        foreach(Weapon cur in reserves)
        {
            weapons.Add(cur);
        }

        reserves.Clear();
    }

    // 다음 무기 발사 아이디를 반환한다.
    public int GetNextFireId()
    {
        // Post-increment, so ids start at 0 and rise by one per call.
        return fireId++;
    }

    // 무기 발사 아이디로 검색 한다.
    public Weapon Find(int theFireId)
    {
        // Returns the first match, or null.
        return weapons.Find(x => x.FireId == theFireId);
    }

    // 무기 타입으로 검색 한다.
    public Weapon FindByType(Weapon.Type theType)
    {
        return weapons.Find(x => x.TheType == theType);
    }

    //- Enum
    // 발사 상태.
    public enum FireState
    {
        Immediate,                                                                  // 즉시.
        Suspend,                                                                    // 중지.
    }

    public struct ReturnValue
    {
        public int damage;                                                          // 데미지.
        public int fireId;                                                          // 발사 아이디.
    }
}
