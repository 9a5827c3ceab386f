/*
 * Holds the shared data of a path move, namely the list of map indices and the cell last reached,
 * and builds the move-action states.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveActionStateManager : StateManager<MoveActionStateID, MoveAction, MoveActionStateManager> {
    private List<int> pathIndexes = null;
    /// <summary>
    /// Set by MoveActionForwardState after each leg and read by DecideMove as the starting point of
    /// the next leg.
    /// </summary>
    private int updateDepartureIndex = 0;
    private Vector3 returnPosition = new Vector3();

    public MoveActionStateManager() { }
    
    public List<int> PathIndexes {
        get {
            return this.pathIndexes;    
        }
        set {
            this.pathIndexes = value;    
        }
    }

    public int UpdateDepartureIndex {
        get {
            return this.updateDepartureIndex;
        }
        set {
            this.updateDepartureIndex = value;
        }
    }

    protected override State<MoveActionStateID, MoveAction, MoveActionStateManager> Create(MoveActionStateID theID) {
        switch (theID) {
            case MoveActionStateID.Forward:
                return new MoveActionForwardState();
            case MoveActionStateID.DecideMove:
                return new MoveActionDecideMoveState();
            case MoveActionStateID.Rotate:
                return new MoveActionRotateState();
            case MoveActionStateID.Finish:
                return new MoveActionFinishState();
        }
        MonoSingleton<CLog>.Instance.ErrorLog();
        return null;
    }

    /// <summary>
    /// Converts a map index to grid coordinates on the ground plane, with x as the column and z as
    /// the row; with a Width of 10, index 23 gives x 3 and z 2. The division is integer division
    /// done before the float conversion, and the shared returnPosition is returned as a Vector3
    /// copy.
    /// </summary>
    public Vector3 ComputeIndexToPosition(int mapIndex) {
        float x = mapIndex % MapManager.Width;
        float z = mapIndex / MapManager.Width;
        this.returnPosition.x = x;
        this.returnPosition.y = 0f;
        this.returnPosition.z = z;
        return returnPosition;
    }

}
