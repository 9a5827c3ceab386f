/*
 * Moves a unit toward one target cell at a fixed speed, then snaps it there, records the cell as
 * the new departure index and returns to DecideMove. The target index and position arrive through
 * SetArguments from MoveActionDecideMoveState. On reaching the arrival cell, it checks whether
 * another unit holds that cell; if so, it sends this unit back to its departure cell and shows a
 * notice.
 */
using UnityEngine;
using System.Collections;

public class MoveActionForwardState : State<MoveActionStateID, MoveAction, MoveActionStateManager> {
    private enum SubState {
        ProcessForward = 0, ActionSetInfo, Complete = 100, CompleteFinish
    }

    /// <summary>
    /// World units per second; at a deltaTime of 0.02, each frame advances 0.12.
    /// </summary>
    private const float Speed = 6f;
    private MoveActionForwardState.SubState subState = MoveActionForwardState.SubState.ProcessForward;
    private Identifier identifier = null;
    private Vector3 targetPosition = Vector3.zero;
    private int targetMapIndex = -1;

    public MoveActionForwardState() { }

    public override void Init() {
        this.identifier = this.owner.GetComponent<Identifier>();
        if (this.identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    public override void Entering() {
        this.targetMapIndex = -1;
        this.targetPosition = Vector3.zero;
        this.subState = MoveActionForwardState.SubState.ProcessForward;
    }

    public override void SetArguments(ArrayList theValues) {
        // The order matches DecideMove's AddArgument calls: the index at 0 and the position at 1.
        this.targetMapIndex = (int) theValues[0];
        this.targetPosition = (Vector3) theValues[1];
    }

    protected override void Reason() {
        if (this.subState == MoveActionForwardState.SubState.Complete) {
            this.manager.ChangeState(MoveActionStateID.DecideMove);
            return;
        }

        if (this.subState == MoveActionForwardState.SubState.CompleteFinish) {
            this.manager.ChangeState(MoveActionStateID.Finish);
            return;
        }
        this.ErrorLogReasonSubState((int) this.subState);
    }

    protected override void Act() {
        if (this.subState == MoveActionForwardState.SubState.ActionSetInfo) {
            this.OnActionSetInfo();
            return;
        }

        if (this.subState == MoveActionForwardState.SubState.ProcessForward) {
            this.OnProcessForward();
            return;
        }
    }

    private void OnProcessForward() {
        Vector3 destination = Vector3.MoveTowards(this.owner.transform.position, this.targetPosition, Time.deltaTime * MoveActionForwardState.Speed);
        // Moving stops once a step no longer changes the position as judged by IsEqual, which
        // means the unit has reached the target.
        if (MonoSingleton<UtilManager>.Instance.IsEqual(destination, this.owner.transform.position) == false) {
            this.owner.transform.position = destination;
            return;
        }
        this.subState = MoveActionForwardState.SubState.ActionSetInfo;
    }

    private void OnActionSetInfo() {
        // Storing the reached cell makes the next DecideMove continue the path from here.
        this.manager.UpdateDepartureIndex = this.targetMapIndex;
        this.owner.transform.position = this.targetPosition;
        this.ChangeMapIndex();
        this.subState = MoveActionForwardState.SubState.Complete;
    }

    private void ChangeMapIndex() {
        // Only the final arrival cell is checked for another occupant.
        if (this.targetMapIndex != this.owner.ArrivalMapIndex()) {
            return;
        }
        Identifier index = this.owner.TheUnitManager.MapIndex.Find(this.targetMapIndex);
        // The cell belongs to this unit, so it stays where it is.
        if (index.Id == this.identifier.Id) {
            return;
        }

        // Another unit holds the arrival cell, so this unit is placed back on its departure cell,
        // its field UI position is updated and a notice is shown.
        Identifier identifier = this.owner.TheMapManager.FindIdentifier(this.owner.DepartureMapIndex());
        if (identifier == null) {
            return; 
        }
        this.owner.transform.position = identifier.transform.position;
        this.owner.TheGameWnd.TheFieldUnitWnd.SetPosition(this.identifier.Id, this.owner.transform.position);
        this.owner.TheGameWnd.TheNoticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.MoveActionForwardState_ChangeMapIndex), 25);
       
    }
}
