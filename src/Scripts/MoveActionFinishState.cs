/*
 * Ends a path move. It turns off the Move animation flag, waits until the animator has left the
 * Move state, stops this unit's move sound and then calls owner.Finished. Init caches the
 * Identifier and Ability used for the sound stop, and any sub-state not handled in Reason or Act
 * is passed to the base class error logging.
 */
using UnityEngine;

public class MoveActionFinishState : State<MoveActionStateID, MoveAction, MoveActionStateManager> {
    private enum SubState {
        /// <summary>
        /// These int values are what ErrorLogReasonSubState and ErrorLogActSubState receive.
        /// </summary>
        ActionStopAnimation = 0, ProcessStopAnimation, Complete = 100
    }

    private MoveActionFinishState.SubState subState = MoveActionFinishState.SubState.ActionStopAnimation;
    private Identifier identifier = null;
    private Ability ability = null;

    public MoveActionFinishState() { }

    public override void Init() {
        this.identifier = this.owner.GetComponent<Identifier>();
        if (this.identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        this.ability = this.owner.GetComponent<Ability>();
        if (this.ability == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    public override void Entering() {
        this.subState = MoveActionFinishState.SubState.ActionStopAnimation;
    }

    protected override void Reason() {
        if (this.subState == MoveActionFinishState.SubState.Complete) {
            this.owner.Finished();
            return;
        }
        this.ErrorLogReasonSubState((int) this.subState);
    }

    protected override void Act() {
        if (this.subState == MoveActionFinishState.SubState.ActionStopAnimation) {
            this.OnActionStopAnimation();
            return;
        }

        if (this.subState == MoveActionFinishState.SubState.ProcessStopAnimation) {
            this.OnProcessStopAnimation();
            return;
        }
        this.ErrorLogActSubState((int) this.subState);
    }

    private void OnActionStopAnimation() {
        this.owner.TheAnimatorUnit.SetAnimation(AnimatorUnit.Parameter.Move, false);
        this.subState = MoveActionFinishState.SubState.ProcessStopAnimation;
    }

    private void OnProcessStopAnimation() {
        // Stays here while the animator still reports the Move state, so the sound is stopped only
        // after the animation has changed.
        if (this.owner.TheAnimatorUnit.IsAnimation(AnimatorUnit.State.Move) == true) {
            return;    
        }

        MonoSingleton<SoundManager>.Instance.Stop(false, this.ability.GetSoundMove(), this.identifier.Id);
        this.subState = MoveActionFinishState.SubState.Complete;
    }
}
