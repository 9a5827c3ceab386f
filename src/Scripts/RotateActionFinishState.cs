/*
 * Closing state of a rotate action: Complete is its only sub-state, so each Reason call reports
 * the owner finished, and Act does nothing.
 */
using UnityEngine;

public class RotateActionFinishState : State<RotateActionStateID, RotateAction, RotateActionStateManager> {
    private enum SubState {
        Complete = 0
    }
    private SubState subState = SubState.Complete;

    public RotateActionFinishState() { }

    public override void Entering() {
        this.subState = SubState.Complete;
    }

    protected override void Reason() {
        if (this.subState == SubState.Complete) {
            this.owner.Finished();
        }
    }

    protected override void Act() { }
}
