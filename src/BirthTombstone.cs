/*
 * Runs the tombstone unit's spawn as a small state machine driven by OnUpdate. OnInit looks up the
 * game window, animator, effect manager, identifier and ability, logging a numbered error and
 * stopping at the first one missing. OnFire starts Extra01 and puts the birth in Loop. OnUpdate
 * then waits until the animator's normalized time reaches the 0.44 Length constant to spawn the
 * tombstone effect, and afterwards waits for Idle before creating, filling and placing the unit's
 * field label and setting End.
 */
using UnityEngine;

//---------------------------------------------------------------------
public class BirthTombstone : Birth
{
    //---------------------------------------------------------------------
    private enum SubState : int
    {
        /// <summary>
        /// Resting value before OnFire; OnUpdate acts only on the two process values, so nothing
        /// happens while this is set.
        /// </summary>
        None,
        ProcessCreateEffect,
        ProcessStartAnimationIdle,
    }

    //---------------------------------------------------------------------
    private const float Length = 0.44f;

    //---------------------------------------------------------------------
    private SubState subState = SubState.None;
    private Identifier identifier;
    private Ability ability;
    private GameWnd gameWnd;
    private AnimatorUnit animatorUnit;
    private EffectManager effectManager;

    //---------------------------------------------------------------------
    protected override void SetType()
    {
        this.type = Birth.Type.Tombstone;
    }

    //---------------------------------------------------------------------
    protected override void OnInit()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (null == topWnd)
        {
            // 상위 창 클래스를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            // Each check returns at the first missing piece, leaving the fields after it null; the
            // update steps test those fields and return, so the sequence waits at that step.
            return;
        }
        this.gameWnd = (topWnd.FindChild(WndType.Game) as GameWnd);
        if (null == this.gameWnd)
        {
            // 게임창 클래를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        this.animatorUnit = this.GetComponent<AnimatorUnit>();
        if (null == this.animatorUnit)
        {
            // 유닛 애니메코터 컴포넌트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        this.effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (null == this.effectManager)
        {
            // 효과관리 - 오브젝트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        this.identifier = this.GetComponent<Identifier>();
        if (null == this.identifier)
        {
            // 식별 정보 - 컴포넌트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        this.ability = this.GetComponent<Ability>();
        if (null == this.ability)
        {
            // 능력치 정보 - 컴포넌트를 찾을 수 없습니다.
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
        if (null == this.animatorUnit) return;

        this.animatorUnit.PlayAnimation(AnimatorUnit.State.Extra01);
        // The effect step is armed together with the animation it watches.
        this.subState = SubState.ProcessCreateEffect;

        // Loop, not End: End is set only by OnProcessStartAnimationIdle, after the label is
        // placed.
        this.state = Birth.State.Loop;
    }

    //---------------------------------------------------------------------
    protected override void OnUpdate()
    {
        if (this.subState == SubState.ProcessCreateEffect)
        {
            this.OnProcessCreateEffect();
        }
        else if (this.subState == SubState.ProcessStartAnimationIdle)
        {
            this.OnProcessStartAnimationIdle();
        }
    }

    //---------------------------------------------------------------------
    private void OnProcessCreateEffect()
    {
        if (null == this.animatorUnit || null == this.effectManager) return;

        // Polled each update against Length: at normalized time 0.30 it returns, at 0.45 it
        // creates the effect and switches sub-state, so the effect is made once.
        if (this.animatorUnit.GetCurrentNormalizedTime() < BirthTombstone.Length) return;

        this.effectManager.Create(Effect.Type.Tombstone, this.transform, null, true, true);

        this.subState = SubState.ProcessStartAnimationIdle;
    }

    //---------------------------------------------------------------------
    private void OnProcessStartAnimationIdle()
    {
        if (null == this.animatorUnit || null == this.gameWnd || 
            null == this.identifier || null == this.ability
            )
        {
            return;
        }

        // Stays in this step, update after update, until the animator reports Idle.
        if (false == this.animatorUnit.IsAnimation(AnimatorUnit.State.Idle)) return;

        // 라벨 갱신 - 갱신된 정보로 라벨 표시
        this.gameWnd.TheFieldUnitWnd.CreateLabel(this.identifier.Id, this.ability);
        // Uses the same Id as CreateLabel just above, writing current attack and health onto that
        // label.
        this.gameWnd.TheFieldUnitWnd.SetLabel(this.identifier.Id, this.ability.CurrentAttack, this.ability.CurrentHealth);

        // 오브젝트 위치 갱신
        this.gameWnd.TheFieldUnitWnd.SetPosition(this.identifier.Id, this.identifier.transform.position);

        this.state = Birth.State.End;
    }
}
