/*
 * Turns the unit to face the target position received from DecideMove in a single LookAt, then
 * goes back to DecideMove, which measures the angle again.
 */
using UnityEngine;
using System.Collections;

public class MoveActionRotateState : State<MoveActionStateID, MoveAction, MoveActionStateManager> {
    private enum SubState {
        ProcessRotate = 0, Complete
    }
    private MoveActionRotateState.SubState subState = MoveActionRotateState.SubState.ProcessRotate;
    private Vector3 targetPosition = Vector3.zero;

    public MoveActionRotateState() { }

    public override void Entering() {
        this.targetPosition = Vector3.zero;
        this.subState = MoveActionRotateState.SubState.ProcessRotate;
    }

    public override void SetArguments(ArrayList theValues) {
        // Reads only one argument, the position that DecideMove adds before switching here.
        this.targetPosition = (Vector3) theValues[0];
    }

    protected override void Reason() {
        if (this.subState == MoveActionRotateState.SubState.Complete) {
            this.manager.ChangeState(MoveActionStateID.DecideMove);
        }
    }

    protected override void Act() {
        if (this.subState == SubState.ProcessRotate) {
            this.OnProcessRotate();
        }
    }

    private void OnProcessRotate() {
        this.owner.transform.LookAt(this.targetPosition);
        this.subState = MoveActionRotateState.SubState.Complete;
    }
}
