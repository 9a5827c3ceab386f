/*
 * Brings back the unit that was turned into this frog when the frog dies. OnInit caches the frog's
 * Identifier, the game window and the unit, effect and AI managers. OnFire finds the owner through
 * GetOwnerId and acts only if the owner is Suspend. It then moves the frog to the next inactive
 * map index and gives the owner the frog's tile, position and rotation. The owner is activated as
 * Field, its field label and an effect are set up, and it takes over the frog's AI entity.
 */
using UnityEngine;

//---------------------------------------------------------------------
// 개구리의 죽음
// 개구리로 바뀌어 있던 유닛(GetOwnerId)을 개구리 자리로 되돌린다.
//---------------------------------------------------------------------
public class DeathFrog : Death
{
    //---------------------------------------------------------------------
    private Identifier identifier;
    /// <summary>
    /// Each of these references is set in OnInit, which stops at the first lookup that fails. The
    /// remaining fields stay null, and OnFire then logs and does nothing.
    /// </summary>
    private GameWnd gameWnd;
    private UnitManager unitManager;
    private EffectManager effectManager;
    private AIEntityManager aiEntityManager;

    //---------------------------------------------------------------------
    protected override void SetType()
    {
        this.type = Death.Type.Frog;
    }

    //---------------------------------------------------------------------
    protected override void OnInit()
    {
        this.identifier = this.GetComponent<Identifier>();
        if (null == this.identifier)
        {
            // 식별 정보 - 컴포넌트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (null == topWnd)
        {
            // 상위 창 클래스를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        this.gameWnd = (topWnd.FindChild(WndType.Game) as GameWnd);
        if (null == this.gameWnd)
        {
            // 게임창 클래를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        this.unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (null == this.unitManager)
        {
            // 유닛 관리자 - 오브젝트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        this.effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (null == this.effectManager)
        {
            // 이펙트 관리자 - 오브젝트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        this.aiEntityManager = MonoSingleton<UtilManager>.Instance.FindComponent<AIEntityManager>("AIEntityManager");
        if (null == this.aiEntityManager)
        {
            // AI 관리자 - 오브젝트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }
    }

    //---------------------------------------------------------------------
    protected override void SetArguments()
    {

    }

    //---------------------------------------------------------------------
    protected override void OnFire()
    {
        // End is set before any check, so IsFiring is false on every path, including the early
        // returns.
        this.state = Death.State.End;

        if (null == this.identifier || null == this.gameWnd || null == this.unitManager ||
            null == this.effectManager || null == this.aiEntityManager
            )
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 개구리로 바뀌어 있던 유닛
        Identifier identifierOwner = this.unitManager.Id.Find(this.identifier.GetOwnerId());
        if (null == identifierOwner) return;
        // Only a suspended owner is restored. An owner in any other state leaves both units
        // untouched.
        if (Identifier.State.Suspend != identifierOwner.TheState) return;

        // The frog's tile, position and rotation are captured before the frog is moved off that
        // tile, because frogMapIndex is the tile handed to the owner by the second Change.
        int frogMapIndex = this.identifier.MapIndex;
        Vector3 frogPosition = this.identifier.transform.position;
        Vector3 frogEulerAngles = this.identifier.transform.eulerAngles;

        // 개구리를 임시 명단으로 옮긴다.
        if (false == this.unitManager.MapIndex.Change(this.identifier.MapIndex, this.unitManager.GetNextInactiveMapIndexer()))
        {
            // If this fails, nothing has been moved yet and the owner stays suspended.
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // UpdateDepartureMapIndex is called after each successful Change, for the frog here and
        // for the owner below.
        this.identifier.UpdateDepartureMapIndex();

        // 원래 유닛을 개구리 자리로 되돌린다.
        if (false == this.unitManager.MapIndex.Change(identifierOwner.MapIndex, frogMapIndex))
        {
            // If this second move fails, the frog has already left its tile, and the method
            // returns with the owner still suspended and hidden.
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        identifierOwner.UpdateDepartureMapIndex();
        identifierOwner.transform.position = frogPosition;
        identifierOwner.transform.eulerAngles = frogEulerAngles;
        // The owner is made active and set to Field only after its map index and transform are
        // set, so it appears at the frog's place and rotation.
        MonoSingleton<UtilManager>.Instance.SetActiveObject(identifierOwner.transform, true);
        identifierOwner.TheState = Identifier.State.Field;

        // 라벨 갱신
        Ability ability = this.unitManager.FindAbility(identifierOwner.Id);
        // The attack and health label is set only when an Ability is found. The label's position
        // and visibility are set either way.
        if (null != ability)
        {
            this.gameWnd.TheFieldUnitWnd.SetLabel(identifierOwner.Id, ability.CurrentAttack, ability.CurrentHealth);
        }
        this.gameWnd.TheFieldUnitWnd.SetPosition(identifierOwner.Id, identifierOwner.transform.position);
        this.gameWnd.TheFieldUnitWnd.SetActive(identifierOwner.Id, true);

        // The MadScientist effect is created on the owner's transform. The AI handover that
        // follows passes the frog first and the owner second.
        this.effectManager.Create(Effect.Type.MadScientist, identifierOwner.transform, null, true, true);

        // AI 엔티티 변경
        this.aiEntityManager.Change(this.identifier, identifierOwner);
    }
}
