/*
 * Drives two extra poses on a leader unit from a check that runs once per second in FixedUpdate.
 * Extra01 is a select pose held while the card summon window is open, and Extra02 is a tired pose
 * held while health is 10 or less. Each pose has a Start state that waits for its condition and
 * sets the animator bool, and an End state that waits for the condition to lapse and clears the
 * bool. Select runs before tired on every tick, and Extra01 outranks Extra02. Selection also
 * toggles an effect and, in normal and friendly games, sends a select or cancel action.
 */
using UnityEngine;

// 지배자 - 특수 애니메이션 관리
//---------------------------------------------------------------------
public class LeaderAnimationSetter : Basic
{
    //---------------------------------------------------------------------
    private enum StateSelect : int
    {
        ProcessCheckSelectStart,
        ProcessCheckSelectEnd,
    }

    //---------------------------------------------------------------------
    private enum StateTired : int
    {
        ProcessCheckTiredStart,
        ProcessCheckTiredEnd,
    }

    //---------------------------------------------------------------------
    private const int TiredHealth = 10;
    /// <summary>
    /// Seconds between the checks made in FixedUpdate.
    /// </summary>
    private const float Length = 1f;
    /// <summary>
    /// Time.time of the last check; it starts at 0, so the first check runs once Time.time reaches
    /// Length.
    /// </summary>
    private float lapse;
    private Identifier identifier;
    private Ability ability;
    private AnimatorUnit animator;
    // ----------------------------------------------------------------------
    private StateSelect stateSelect;
    private StateTired stateTired;
    private GameWnd gameWnd;
    private SendActionManager sendActionManager;
    /// <summary>
    /// Animator of the select effect created in CreateEffectSelect; the effect stays hidden until
    /// selection starts.
    /// </summary>
    private Animator animatorSelect;
    private EffectManager effectManager;
    private UnitDieManager unitDieManager;
    private StageManager stageManager;

    //---------------------------------------------------------------------
    public override void Init()
    {
        // 식별 정보
        this.identifier = this.GetComponent<Identifier>();
        // Each missing dependency logs its own error code and ends Init early, so the later fields
        // stay null and the select effect is not created; the state fields keep their default,
        // which is already the Start state.
        if (null == this.identifier)
        {
            // 컴포넌트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        this.ability = this.GetComponent<Ability>();
        if (null == this.ability)
        {
            // 능력치 정보 - 컴포넌트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 유닛 애니메이터
        this.animator = this.GetComponent<AnimatorUnit>();
        if (null == this.animator)
        {
            // 애니메이터 컴포넌트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (null == topWnd)
        {
            // 인게임 정보 - 상위 창 클래스를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
        this.gameWnd = (topWnd.FindChild(WndType.Game) as GameWnd);
        if (null == this.gameWnd)
        {
            // 게임창 클래를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        this.sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (null == this.sendActionManager)
        {
            // 액션 보내기 관리자 - 오브젝트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        this.effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (null == this.effectManager)
        {
            // 효과 관리자 - 오브젝트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        this.unitDieManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitDieManager>("UnitDieManager");
        if (null == this.unitDieManager)
        {
            // 유닛 죽음 관리자 - 오브젝트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        this.stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if (null == this.stageManager)
        {
            // 스테이지 관리자 - 오브젝트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }

        // Reached only after every lookup succeeds; both machines are then set to Start so each
        // one begins waiting for its condition.
        this.CreateEffectSelect();

        this.stateSelect = StateSelect.ProcessCheckSelectStart;
        this.stateTired = StateTired.ProcessCheckTiredStart;
    }

    //---------------------------------------------------------------------
    void CreateEffectSelect()
    {
        if (null == this.effectManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        
        // The effect is created once here, and the select handlers then only show it, replay it or
        // cancel it through its Animator.
        Effect effect = this.effectManager.Create(Effect.Type.LeaderManBeginnerSelect, this.transform, null, true, true);
        if (null == effect)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        this.animatorSelect = effect.GetComponent<Animator>();
        if (null == this.animatorSelect)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // Kept hidden until OnProcessCheckSelectStart activates it and plays Select.
        this.animatorSelect.gameObject.SetActive(false);
    }

    //---------------------------------------------------------------------
    private void FixedUpdate()
    {
        // Throttles both machines to one check per Length seconds: with lapse at 3.2, a tick at
        // 4.0 skips (difference 0.8), and a tick at 4.2 runs and sets lapse to 4.2.
        if (Time.time - this.lapse < LeaderAnimationSetter.Length) return;
        this.lapse = Time.time;

        // Select runs before tired on every tick, so any change the select step makes is in place
        // before the tired step checks Extra01.
        this.ProcessSelect();
        this.ProcessTired();
    }

    //---------------------------------------------------------------------
    private void ProcessSelect()
    {
        if (StateSelect.ProcessCheckSelectStart == this.stateSelect)
        {
            this.OnProcessCheckSelectStart();
        }
        else if (StateSelect.ProcessCheckSelectEnd == this.stateSelect)
        {
            this.OnProcessCheckSelectEnd();
        }
    }

    //---------------------------------------------------------------------
    private void OnProcessCheckSelectStart()
    {
        if (null == this.identifier || null == this.gameWnd || null == this.gameWnd.TheCardSummonWnd ||
            null == this.animator
            )
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 자신 필드 유닛만 체크한다.
        if (Identifier.State.Field != this.identifier.TheState) return;
        // Only the local player's own unit on the field starts the select pose.
        if (Identifier.Team.My != this.identifier.TheTeam) return;

        // 활성화 되어 있지 않을 경우 리턴
        if (false == this.gameWnd.TheCardSummonWnd.IsShow()) return;

        // 디폴트 애니메이션과 체크
        if (this.animator.IsAnimation(AnimatorUnit.State.Extra01)) return;
        // Returns if Extra01 is already playing or its bool is already set, so the pose, the
        // action and the effect are not repeated.
        if (this.animator.IsParameterBool(AnimatorUnit.Parameter.Extra01)) return;

        // 애니메이터 갱신
        this.animator.SetAnimation(AnimatorUnit.Parameter.Extra01, true);

        // 서버에 보내기
        this.SendSelect(true);

        // 이펙트
        this.animatorSelect.gameObject.SetActive(true);
        // Layer -1 plays the first state named Select, starting from normalized time 0, so the
        // effect restarts from the beginning even if it was played before.
        this.animatorSelect.Play("Select", -1, 0f);

        // 상태 변경
        this.stateSelect = StateSelect.ProcessCheckSelectEnd;
    }

    //---------------------------------------------------------------------
    private void OnProcessCheckSelectEnd()
    {
        // Runs while the pose is held. It waits for the summon window to close, and if neither the
        // Extra01 state nor its bool is active, it returns without changing anything, so the
        // machine stays in End.
        if (null == this.identifier || null == this.gameWnd || null == this.gameWnd.TheCardSummonWnd ||
            null == this.animator
            )
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 자신 필드 유닛만 체크한다.
        if (Identifier.State.Field != this.identifier.TheState) return;

        // 활성화 라면 리턴
        if (this.gameWnd.TheCardSummonWnd.IsShow()) return;

        // 디폴트 애니메이션과 체크
        if (false == this.animator.IsAnimation(AnimatorUnit.State.Extra01) &&
            false == this.animator.IsParameterBool(AnimatorUnit.Parameter.Extra01)
            ) return;

        // 애니메이터 갱신
        this.animator.SetAnimation(AnimatorUnit.Parameter.Extra01, false);

        // The cancel action follows the local reset, and SendSelect may still skip it depending on
        // the game type; after that the effect gets its Cancel trigger and the machine returns to
        // Start.
        this.SendSelect(false);

        // 이펙트 (취소)
        this.animatorSelect.SetTrigger("Cancel");

        // 상태 변경
        this.stateSelect = StateSelect.ProcessCheckSelectStart;
    }

    //---------------------------------------------------------------------
    private void SendSelect(bool select)
    {
        // Sends nothing outside normal and friendly match games; the local animation and effect
        // still change in every game type.
        if (null == this.sendActionManager || null == this.stageManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        if (this.stageManager.TheGameType != StageManager.GameType.TypeNormal &&
            this.stageManager.TheGameType != StageManager.GameType.TypeFriendlyMatch
            ) return;

        if (select)
        {
            this.sendActionManager.Do(ClientPacketID.ClientSelect);
        }
        else
        {
            this.sendActionManager.Do(ClientPacketID.ClientSelectCancel);
        }
    }

    //---------------------------------------------------------------------
    private void ProcessTired()
    {
        if (StateTired.ProcessCheckTiredStart == this.stateTired)
        {
            this.OnProcessCheckTiredStart();
        }
        else if (StateTired.ProcessCheckTiredEnd == this.stateTired)
        {
            this.OnProcessCheckTiredEnd();
        }
    }

    //---------------------------------------------------------------------
    private void OnProcessCheckTiredStart()
    {
        // Starts the tired pose only for a live field unit at low health, and never while Extra01
        // or Extra02 is active, so the select pose always wins over the tired pose.
        if (null == this.identifier || null == this.ability || null == this.animator || null == this.unitDieManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 자신 필드 유닛만 체크한다.
        if (Identifier.State.Field != this.identifier.TheState) return;

        // 체력이 기준보다 높을 경우 리턴
        if (this.ability.CurrentHealth > LeaderAnimationSetter.TiredHealth) return;

        // 죽은 놈일 경우 리턴
        if (this.unitDieManager.Have(this.identifier.Id)) return;

        // 디폴트 애니메이션과 체크
        if (this.animator.IsAnimation(AnimatorUnit.State.Extra01)) return;
        if (this.animator.IsParameterBool(AnimatorUnit.Parameter.Extra01)) return;
        if (this.animator.IsAnimation(AnimatorUnit.State.Extra02)) return;
        // Extra02 is checked as well, so the pose is not set again while its state is still
        // current.
        if (this.animator.IsParameterBool(AnimatorUnit.Parameter.Extra02)) return;

        // 애니메이터 갱신
        this.animator.SetAnimation(AnimatorUnit.Parameter.Extra02, true);

        // 상태 변경
        this.stateTired = StateTired.ProcessCheckTiredEnd;
    }

    //---------------------------------------------------------------------
    private void OnProcessCheckTiredEnd()
    {
        // Clears the tired bool for the first reason that applies: the unit is in the die manager,
        // Extra01 is playing or flagged, or health has risen above 10. For example, health 12
        // clears it, while health 8 with no select keeps the pose.
        if (null == this.identifier || null == this.ability || null == this.animator || null == this.unitDieManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 자신 필드 유닛만 체크한다.
        if (Identifier.State.Field != this.identifier.TheState) return;

        // 죽었거나 할 경우 키를 반환해주기 위해...
        if (this.unitDieManager.Have(this.identifier.Id))
        {
            this.animator.SetAnimation(AnimatorUnit.Parameter.Extra02, false);
        }
        else if (this.animator.IsAnimation(AnimatorUnit.State.Extra01))
        {
            this.animator.SetAnimation(AnimatorUnit.Parameter.Extra02, false);
        }
        else if (this.animator.IsParameterBool(AnimatorUnit.Parameter.Extra01))
        {
            this.animator.SetAnimation(AnimatorUnit.Parameter.Extra02, false);
        }
        else if (this.ability.CurrentHealth > LeaderAnimationSetter.TiredHealth)
        {
            this.animator.SetAnimation(AnimatorUnit.Parameter.Extra02, false);
        }
        else
        {
            // None of the reasons hold, so the pose stays and the machine remains in End.
            return;
        }

        // 애니메이션 재생 후 상태 변경
        this.stateTired = StateTired.ProcessCheckTiredStart;
    }
}
