using UnityEngine;
using System.Collections.Generic;

// 인간폼 : 늑대인간 스킬.
public class SkillWerewolfMan : Skill
{
    // 상태.
    private enum SubState
    {
        None,                   // 처리안함.
        ActionPrepare,          // 동작준비.
        ActionSetAnimation,     // 애니메이션 설정.
        /// <summary>
        /// Waiting here for the Skill state to start keeps the end check from passing before the
        /// animation has begun.
        /// </summary>
        ProcessStartAnimation,  // 애니메이션 시작 처리.
        ProcessEndAnimation,    // 애니메이션 끝 처리.
        ActionSetActive,        // 활성화 설정.
    };

    // 셋팅값.
    private enum ValueIndex
    {
        /// <summary>
        /// Index into the ability values for the number of turns that make one change.
        /// </summary>
        ChangeTurn, // 변경 턴. 
    };

    // 늑대인간속도.
    private const float Speed = 5f;

    /// <summary>
    /// Changes waiting to play. OnActionPassive adds one even while an animation runs, and each
    /// finished skill animation takes one off.
    /// </summary>
    private int changeCount;                // 변경 횟수.
    /// <summary>
    /// PlusChangeCount sets this when the beast form hands back to this form. Finished animations
    /// then replay without swapping units.
    /// </summary>
    private bool changeAfter;               // 변경후 여부.
    private Identifier identifierBeast;     // 수인폼 아이덴티파이어.
    private AnimatorUnit animatorMan;       // 인간폼 애니메이터 유닛.
    private Ability ability;                // 능력.
    /// <summary>
    /// Only None lets OnActionPassive start a new sequence. CreateToken and PlusChangeCount set it
    /// directly.
    /// </summary>
    private SubState subState;              // 내부 상태.
    private GameWnd gameWnd;                // 게임 윈도우.
    private Effect effect;                  // 이펙트.
    private EffectManager effectManager;    // 이펙트 매니져.
    private UnitManager unitManager;        // 개별 유닛 매니져.
    private PlayLogger playLogger;          // 재생 로거.
    private AIEntityManager aiEntityManager;// AI 데이터 매니져.

    #region Accessor

    // 수인폼 아이덴티파이어.
    public Identifier TheIdentifierBeast
    {
        get { return identifierBeast; }
        set { identifierBeast = value; }
    }

    #endregion

    // 타입을 설정한다.
    protected override void SetType()
    {
        type = Type.WerewolfMan;
    }

    // 초기화 한다.
    protected override void OnInit()
    {
        // 능력을 얻는다.
        ability = GetComponent<Ability>();
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 유닛애니메이터 얻는다.
        animatorMan = GetComponent<AnimatorUnit>();
        if (animatorMan == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 탑 윈도우를 얻는다.
        TopWnd topWnd = UtilManager.Instance.FindComponent<TopWnd>(GameDefine.ObjectName.TopWnd);
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // 게임 윈도우를 얻는다.
        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // 이펙트 매니져를 얻는다.
        effectManager = UtilManager.Instance.FindComponent<EffectManager>(GameDefine.ObjectName.EffectManager);
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        // 유닛 매니져를 얻는다.
        unitManager = UtilManager.Instance.FindComponent<UnitManager>(GameDefine.ObjectName.UnitManager);
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        // 로거.
        playLogger = UtilManager.Instance.FindComponent<PlayLogger>(GameDefine.ObjectName.PlayLogger);
        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        // AI 데이터 매니져.
        aiEntityManager = UtilManager.Instance.FindComponent<AIEntityManager>(GameDefine.ObjectName.AIEntityManager);
        if (aiEntityManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        // 패시브를 설정한다.
        SetPassive();
    }

    // 북 UI 초기화를 한다.
    protected override void OnInitBookUI(Ability theAbility)
    {
        if (theAbility != null)
            ability = theAbility;

        // 패시브를 설정한다.
        SetPassive();
    }

    // 이름 텍스트 타입을 얻는다.
    public override TextType GetNameTexType()
    {
        return TextType.SkillWerewolfMan_GetNameTexType;
    }

    // 인자들을 설정한다.
    protected override void SetArguments()
    {
    }

    // 발사한다.
    protected override void OnFire()
    {
    }

    // 턴 동작처리를 한다.
    protected override void OnActionTurn()
    {
        // Counts toward the next change. When it reaches ChangeTurn and this unit has a change
        // entry, OnActionPassive takes one ChangeTurn off. A change is queued only if this unit
        // still has health.
        ++turn;
    }

    // 패시브 동작처리를 한다.
    protected override void OnActionPassive()
    {
        // 셋팅값이 없으면 실패한다.
        if (ability == null || unitChangeManager == null)
            return;

        // 턴 이상이 아니면 실패한다.
        if (turn < ability.GetValue((int)ValueIndex.ChangeTurn))
            return;

        // 변경 유닛정보를 가지고 있지않으면 실패한다.
        if (!unitChangeManager.Have(identifier.Id))
            return;

        // 유닛 변경을 삭제한다.
        unitChangeManager.Remove(identifier.Id);

        // 턴 감소.
        turn -= ability.GetValue((int)ValueIndex.ChangeTurn);

        // 실패한다.
        if (ability.CurrentHealth < 1)
            return;

        // 체인지 증가.
        ++changeCount;

        // 대기중이 아니면 실패한다.
        if (subState != SubState.None)
            return;

        // 대기중.
        subState = SubState.ActionPrepare;
    }

    // 업데이트.
    protected override void OnUpdate()
    {
        // Runs one step per update. Each step either waits or moves subState forward.
        if (subState == SubState.ActionPrepare)
            OnActionPrepare();

        else if (subState == SubState.ActionSetAnimation)
            OnActionSetAnimation();

        else if (subState == SubState.ProcessStartAnimation)
            OnProcessStartAnimation();

        else if (subState == SubState.ProcessEndAnimation)
            OnProcessEndAnimation();

        else if (subState == SubState.ActionSetActive)
            OnActionSetActive();
    }

    // 토큰을 생성한다.
    public override void CreateToken(
        int theAccount,                 // 어카운트.
        int theId,                      // 아이디.
        Identifier.Type theType,        // 타입.
        int mapIndex,                   // 맵인덱스.
        bool theLastToken               // 라스트 토큰.
        )
    {
        // A unit that already has this id is reused, otherwise one is created in a free inactive
        // slot. Either way the beast stays hidden and suspended until SetPosition swaps it in.
        if (unitManager == null || gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 아이덴티파이어를 찾는다.
        identifierBeast = unitManager.Id.Find(theId);

        // 찾는데 실패했으면, 생성한다.
        if (identifierBeast == null)
        {
            // 얻는다.
            identifierBeast = unitManager.CreateUnit(theType, theAccount, unitManager.GetNextInactiveMapIndexer(), theId);
        }

        // 기본 확인.
        if (identifierBeast == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 비활성화.
        UtilManager.Instance.SetActiveObject(identifierBeast.transform.transform, false);

        // 상태변경.
        identifierBeast.TheState = Identifier.State.Suspend;

        // 능력치.
        Ability ability = unitManager.FindAbility(identifierBeast.Id);
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // 생명치/공격력 라벨.
        gameWnd.TheFieldUnitWnd.CreateLabel(identifierBeast.Id, ability);
        gameWnd.TheFieldUnitWnd.SetAttackSprite(identifierBeast.Id, ability.AttackRange);
        // The beast's label exists from now on but stays hidden until the beast is placed.
        gameWnd.TheFieldUnitWnd.SetActive(identifierBeast.Id, false);

        // 대기중.
        subState = SubState.ActionPrepare;
    }

    // 동작준비.
    private void OnActionPrepare()
    {
        // 이펙트 매니져 확인.
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 토큰 생성을 기다린다.
        if (identifierBeast != null)
        {
            // 이펙트 끄기.
            EffectOff();

            // 다음 상태로 변경하고 실패한다.
            subState = SubState.ActionSetAnimation;
            // Once the beast exists, the waiting effect is turned off and the animation starts on
            // the next update.
            return;
        }

        // 이펙트 처리가 있으면 실패한다.
        if (effect != null)
            return;

        // 이펙트 생성.
        effect = effectManager.Create(Effect.Type.Token, transform, null, true, true);
        // The effect field stays set, so only one waiting effect is created while the beast is
        // missing.
        if (effect == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    // 이펙트 관련을 끈다.
    private void EffectOff()
    {
        if (effect == null)
            return;

        // Off 설정.
        effect.Alive = false;
        effect.gameObject.SetActive(false);
    }

    // 동작 애니메이션 설정.
    private void OnActionSetAnimation()
    {
        // null 체크.
        if (ability == null || animatorMan == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 행동 정보를 초기화한다.
        ability.Acting.Clear();

        // 스킬 애니메이션.
        animatorMan.SetAnimation(AnimatorUnit.Parameter.Skill);

        // 다음으로.
        subState = SubState.ProcessStartAnimation;
    }

    // 애니메이션 시작 처리.
    private void OnProcessStartAnimation()
    {
        // null 체크.
        if (animatorMan == null)
            return;

        // 애니메이션 전까지 실패한다.
        if (!animatorMan.IsAnimation(AnimatorUnit.State.Skill))
            return;

        // 다음으로.
        subState = SubState.ProcessEndAnimation;
    }

    // 동작 애니메이션 처리.
    private void OnProcessEndAnimation()
    {
        // null 체크.
        if (animatorMan == null || ability == null)
            return;

        // 애니메이션 끝나야 실행.
        if (animatorMan.IsAnimation(AnimatorUnit.State.Skill))
            return;

        // 체인지 감소.
        --changeCount;

        // 변경후가 아니면 바로 실행.
        if (changeAfter == false)
        {
            // 활성화 설정.
            subState = SubState.ActionSetActive;
            // Forward change: the swap to the beast happens next.
            return;
        }

        // 액팅 초기화.
        ability.InitActing();
        // Return from beast form. The animation plays once per pending change, with no swap, until
        // changeCount reaches zero.
        changeAfter = false;

        // 반복 처리.
        if (changeCount > 0)
        {
            // 다시 동작준비한다.
            subState = SubState.ActionSetAnimation;
        }
        else
        {
            // 완료.
            subState = SubState.None;
        }
    }

    // 활성화 설정.
    private void OnActionSetActive()
    {
        // Needs a beast from CreateToken, so this step repeats each update until one exists.
        if (effectManager == null || identifierBeast == null || identifier == null || ability == null)
            return;

        // 액티브.
        SetPosition();

        // 액티브 이펙트 생성.
        effectManager.Create(Effect.Type.WerewolfSkill, identifierBeast.transform, null, true, true);

        // 수인폼 변경 남은 턴.
        SkillWerewolfBeast t = identifierBeast.GetComponent<SkillWerewolfBeast>();
        if (t == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 설정.
        t.TheIdentifierMan = identifier;
        // Pending changes carry over to the beast as turns. changeCount was already reduced for
        // this swap, so with 2 left, ChangeTurn 3 and turn 1 the beast gets 2 × 3 + 1 = 7.
        int changeTurn = changeCount * ability.GetValue((int)ValueIndex.ChangeTurn) + turn;

        // 남은턴 추가(10마리 변경했으면 10턴돌게 해준다)
        t.PlusChangeCount(changeTurn);

        // 리셋.
        turn = 0;
        changeCount = 0;
        // With the beast cleared, the next change waits in ActionPrepare for a new CreateToken.
        identifierBeast = null;

        // 초기화.
        subState = SubState.None;
    }

    // 위치 설정.
    private void SetPosition()
    {
        // 확인.
        if (identifier == null || unitManager == null || gameWnd == null || aiEntityManager == null || buffManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 맵 인덱스.
        int bodyMapIndex = identifier.MapIndex;
        // This unit's cell, position and rotation are read before it moves, so the beast can take
        // them over.
        Vector3 bodyPosition = identifier.transform.position;
        Vector3 bodyRotation = identifier.transform.eulerAngles;

        // This unit moves to a free inactive slot first, which frees its cell for the beast. If
        // this fails, nothing has moved yet.
        if (!unitManager.MapIndex.Change(identifier.MapIndex, unitManager.GetNextInactiveMapIndexer()))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 출발지 갱신.
        identifier.UpdateDepartureMapIndex();

        // Off설정.
        UtilManager.Instance.SetActiveObject(identifier.transform, false);
        gameWnd.TheFieldUnitWnd.SetActive(identifier.Id, false);
        buffManager.ClearLiveBuffs(identifier.Id);

        // 중지.
        identifier.TheState = Identifier.State.Suspend;

        // 수인폼 위치 설정.
        unitManager.MapIndex.Change(identifierBeast.MapIndex, bodyMapIndex);

        // 출발지 갱신.
        identifierBeast.UpdateDepartureMapIndex();

        // 수인폼 출력.
        identifierBeast.transform.position = bodyPosition;
        identifierBeast.transform.eulerAngles = bodyRotation;
        UtilManager.Instance.SetActiveObject(identifierBeast.transform, true);
        // The beast becomes a field unit only after its cell, position and rotation are set.
        identifierBeast.TheState = Identifier.State.Field;

        // 출발지 갱신.
        identifierBeast.UpdateDepartureMapIndex();

        // 재생 로그.
        playLogger.LogTokenSummon(identifierBeast);

        // AI 엔티티 변경.
        aiEntityManager.Change(identifier, identifierBeast);
    }

    // 변신횟수를 증가시킨다.
    public void PlusChangeCount(int turnPass)
    {
        // 체크.
        if (ability == null || gameWnd == null)
            return;

        // 수인폼으로 변했던 시간 확인.
        turn += turnPass;

        // Whole ChangeTurn blocks become extra changes. With ChangeTurn 3, turn 0 and turnPass 7,
        // two loops leave turn 1 and changeCount 2, and the line below makes it 3.
        while (turn >= ability.GetValue((int)ValueIndex.ChangeTurn))
        {
            // 변경횟수 추가.
            turn -= ability.GetValue((int)ValueIndex.ChangeTurn);
            ++changeCount;
        }

        // One more change for the return to this form itself.
        ++changeCount;

        // 변경후.
        changeAfter = true;

        // UI 갱신.
        gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);
        // The label colour compares current attack with base attack: equal is white, higher is
        // green, lower is red.
        if (ability.CurrentAttack == ability.Attack)
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.white);
        else if (ability.CurrentAttack > ability.Attack)
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.green);
        else if (ability.CurrentAttack < ability.Attack)
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.red);
        // SetPosition hid this unit's label. Here it is moved to this unit and shown again.
        gameWnd.TheFieldUnitWnd.SetPosition(identifier.Id, transform.position);
        gameWnd.TheFieldUnitWnd.SetActive(identifier.Id, true);

        // 다시 체인지.
        subState = SubState.ActionSetAnimation;
    }

    // 남은 턴 수를 얻는다.
    public override int RemainTurn()
    {
        // Turns left until the next change, using the same ChangeTurn as the passive check.
        return  ability.GetValue((int)ValueIndex.ChangeTurn) - turn;
    }
}
