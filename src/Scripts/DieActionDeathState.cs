/*
 * Plays a unit's death sound and visuals, then hands off to the DeathAfter state. Non-leaders get
 * a Dead effect and complete at once, leaders flagged for a fast die action skip the animation,
 * and other leaders play the Dead animation and wait for it to nearly end. Entering resets to the
 * condition check, and Reason switches states once Complete is reached.
 */
using UnityEngine;

public class DieActionDeathState : State<DieActionStateID, DieAction, DieActionStateManager> {
    private enum SubState {
        ActionCheckCondition, ActionBeforeProcess, ProcessAnimation, Complete
    }

    /// <summary>
    /// Seconds to wait for the animator to enter the Dead state before giving up.
    /// </summary>
    private const float Length = 3f;
    private float lapse = 0f;
    private SubState subState = SubState.ActionCheckCondition;
    private EffectManager effectManager = null;

    public DieActionDeathState() { }

    public override void Init() {
        this.effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (this.effectManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    public override void Entering() {
        this.subState = SubState.ActionCheckCondition;
    }

    protected override void Reason() {
        if (this.subState == SubState.Complete) {
            this.manager.ChangeState(DieActionStateID.DeathAfter);
            return;
        }
    }

    protected override void Act() {
        if (this.subState == SubState.ActionCheckCondition) {
            this.OnActionCheckCondition();
            return;
        }
        if (this.subState == SubState.ActionBeforeProcess) {
            this.OnActionBeforeProcess();
            return;
        }
        if (this.subState == SubState.ProcessAnimation) {
            this.OnProcessAnimation();
            return;
        }
    }

    private void OnActionCheckCondition() {
        if (this.effectManager == null) {
            return;
        }

        Identifier identifier = this.owner.GetComponent<Identifier>();
        if (identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        Ability ability = this.owner.GetComponent<Ability>();
        if (ability == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // The die sound plays for every unit that passes the null checks, before the leader
        // branches are taken.
        MonoSingleton<SoundManager>.Instance.Play(ability.GetSoundDie());

        if (identifier.IsLeader() == false) {
            this.effectManager.Create(Effect.Type.Dead, identifier.transform, null, true, true);
            this.subState = SubState.Complete;
            return;   
        }

        if (identifier.IsFastDieAction()) {
            this.subState = SubState.Complete;
            return;
        }

        this.subState = SubState.ActionBeforeProcess;
    }

    private void OnActionBeforeProcess() {
        this.owner.TheAnimatorUnit.SetAnimation(AnimatorUnit.Parameter.Dead);
        this.lapse = Time.time;
        this.subState = SubState.ProcessAnimation;
    }

    private void OnProcessAnimation() {
        if (this.owner.TheAnimatorUnit.IsAnimation(AnimatorUnit.State.Dead) == false) {
            // If the Dead animation has not started, keep waiting until Length has elapsed; with
            // lapse at 10.0, a check at 12.5 keeps waiting and one at 13.0 logs and completes.
            if (Time.time - this.lapse < Length) {
                return;
            }
            MonoSingleton<CLog>.Instance.ErrorLog();
            this.subState = SubState.Complete;
            return;
        }

        // Once the animator is in the Dead state, completion waits until 90 percent of the clip
        // has played.
        if (this.owner.TheAnimatorUnit.GetCurrentNormalizedTime() < 0.9f) {
            return;
        }

        this.subState = SubState.Complete;
    }
}
