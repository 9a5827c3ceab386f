/*
 * Decides the next leg of a unit's path move. Starting from the manager's UpdateDepartureIndex, it
 * merges consecutive path steps that share the same index difference into one target cell and
 * makes sure the Move animation is on. It then hands the target to Rotate when the unit faces more
 * than 5 degrees away, or to Forward otherwise; when there is no next cell it goes to Finish.
 * Rotate and Forward both return here, so the path is walked one straight run at a time. Targets
 * are passed through AddArgument in the order the next state's SetArguments reads them.
 */
using UnityEngine;

public class MoveActionDecideMoveState : State<MoveActionStateID, MoveAction, MoveActionStateManager> {
    
    private enum SubState {
        ActionNextMapIndex, CompleteFinish, CompleteRotate, CompleteForward
    }

    private MoveActionDecideMoveState.SubState subState = MoveActionDecideMoveState.SubState.ActionNextMapIndex;
    private Identifier identifier = null;
    private int targetMapIndex = -1;
    private Vector3 targetPosition = Vector3.zero;

    public MoveActionDecideMoveState() { }

    public override void Init() {
        this.identifier = this.owner.GetComponent<Identifier>();
        if (this.identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    public override void Entering() {
        this.subState = MoveActionDecideMoveState.SubState.ActionNextMapIndex;
        this.targetMapIndex = -1;
    }

    protected override void Reason() {
        if (this.subState == MoveActionDecideMoveState.SubState.CompleteFinish) {
            this.manager.ChangeState(MoveActionStateID.Finish);
            return;
        }

        if (this.subState == MoveActionDecideMoveState.SubState.CompleteRotate) {
            this.manager.AddArgument(this.targetPosition);
            this.manager.ChangeState(MoveActionStateID.Rotate);
            return;
        }

        if (this.subState == MoveActionDecideMoveState.SubState.CompleteForward) {
            // Index first, then position, because MoveActionForwardState reads them in that order.
            this.manager.AddArgument(this.targetMapIndex);
            this.manager.AddArgument(this.targetPosition);
            this.manager.ChangeState(MoveActionStateID.Forward);
            return;
        }
    }

    protected override void Act() {
        if (this.subState == MoveActionDecideMoveState.SubState.ActionNextMapIndex) {
            this.OnActionNextMapIndex();
            return;
        }
    }

    private void OnActionNextMapIndex() {
        if (this.identifier == null) {
            return;    
        }

        this.targetMapIndex = this.ComputeAdvanceNextMapIndex();
        // -1 means the departure index has no successor on the path, so the move is over.
        if (this.targetMapIndex == -1) {
            this.subState = MoveActionDecideMoveState.SubState.CompleteFinish;
            return;
        }

        Identifier finder = this.owner.TheMapManager.FindIdentifier(this.targetMapIndex);
        if (finder == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            this.subState = MoveActionDecideMoveState.SubState.CompleteFinish;
            return;    
        }
        this.targetPosition = finder.transform.position;
        if (this.owner.TheAnimatorUnit.IsAnimation(AnimatorUnit.State.Move) == false) {
            this.owner.TheAnimatorUnit.SetAnimation(AnimatorUnit.Parameter.Move, true);   
        }

        // A target already at the unit's position skips the angle test and goes straight to
        // Forward.
        if (MonoSingleton<UtilManager>.Instance.IsEqual(this.targetPosition, this.identifier.transform.position)) {
            this.subState = MoveActionDecideMoveState.SubState.CompleteForward;
            return;
        }

        float angleDirection = Vector3.Angle(this.targetPosition - this.identifier.transform.position, this.identifier.transform.forward);
        // Beyond 5 degrees from the unit's forward direction it turns first: a target at 90
        // degrees goes to Rotate, and one at 3 degrees goes straight to Forward.
        if (angleDirection > 5f) {
            this.subState = MoveActionDecideMoveState.SubState.CompleteRotate;
        } else {
            this.subState = MoveActionDecideMoveState.SubState.CompleteForward;
        }

        return;
    }

    /// <summary>
    /// For path [10, 11, 12, 13, 23] from departure 10, the first step is 11 with a difference of
    /// 1, and 12 and 13 keep that difference. 23 differs by 10, so the loop stops and 13 is
    /// returned. The loop runs at most Count - 1 times.
    /// </summary>
    private int ComputeAdvanceNextMapIndex() {
        int nextMapIndex = this.FindNextMapIndex(this.manager.UpdateDepartureIndex);
        int target = nextMapIndex;
        int BlockSizeOfMapWidth = nextMapIndex - this.manager.UpdateDepartureIndex;

        for (int i = 0; i < this.manager.PathIndexes.Count - 1; i++) {
            int temp = this.FindNextMapIndex(target);
            if (temp == -1) {
                break;
            }

            if ((temp - target) != BlockSizeOfMapWidth) {
                break;
            }
            target = temp;
        }
        return target;
    }


    /// <summary>
    /// Returns the entry after the first occurrence of currentMapIndex; the last entry has no
    /// successor, and an index not on the path or a null list gives -1.
    /// </summary>
    private int FindNextMapIndex(int currentMapIndex) {
        if (this.manager.PathIndexes == null) {
            return -1;    
        }

        for (int pathIndex = 0; pathIndex < this.manager.PathIndexes.Count - 1; pathIndex++) {
            if (this.manager.PathIndexes[pathIndex] == currentMapIndex) {
                return this.manager.PathIndexes[pathIndex + 1];
            }
        }
        return -1;
    }
}
