/*
 * Turns the owner smoothly toward the target position given in SetArguments, then switches to the
 * Finish state.
 */
using UnityEngine;
using System.Collections;

public class RotateActionMainState : State<RotateActionStateID, RotateAction, RotateActionStateManager> {
    private enum SubState {
        ProcessRotate = 0, Complete
    }

    /// <summary>
    /// Slerp factor per second; at a deltaTime of 0.02, each frame covers 0.3 of the remaining
    /// turn.
    /// </summary>
    private const float Speed = 15f;

    private SubState subState = SubState.ProcessRotate;
    private Vector3 target = Vector3.zero;

    public RotateActionMainState() { }

    public override void Entering() {
        this.target = Vector3.zero;
        this.subState = SubState.ProcessRotate;
    }

    public override void SetArguments(ArrayList theValues) {
        this.target = (Vector3) theValues[0];
    }

    protected override void Reason() {
        if (this.subState == SubState.Complete) {
            this.manager.ChangeState(RotateActionStateID.Finish);
        }
    }

    protected override void Act() {
        if (this.subState == SubState.ProcessRotate) {
            this.OnProcessRotate();
        }
    }

    private void OnProcessRotate() {
        // A target at the owner's own position gives no direction to look along, so the turn ends
        // at once.
        if (MonoSingleton<UtilManager>.Instance.IsEqual(this.target, this.owner.transform.position)) {
            this.subState = SubState.Complete;
            return;    
        }

        Quaternion rotation = Quaternion.LookRotation((this.target - this.owner.transform.position), Vector3.up);
        Quaternion currentRotation = Quaternion.Slerp(this.owner.transform.rotation, rotation, Time.deltaTime * RotateActionMainState.Speed);

        // Unity compares quaternions approximately, so once Slerp stops changing the rotation by
        // that measure, the turn is done.
        if (currentRotation != this.owner.transform.rotation) {
           this.owner.transform.rotation = currentRotation;
           return;
        }
        this.subState = SubState.Complete;
    }
}
