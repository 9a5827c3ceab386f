/*
 * Builds the rotate-action states, Main and Finish; any other ID is logged and gives null.
 */
using UnityEngine;

public class RotateActionStateManager : StateManager<RotateActionStateID, RotateAction, RotateActionStateManager> {
    public RotateActionStateManager() { }

    protected override State<RotateActionStateID, RotateAction, RotateActionStateManager> Create(RotateActionStateID theID) {
        switch (theID) {
            case RotateActionStateID.Main:
                return new RotateActionMainState();
            case RotateActionStateID.Finish:
                return new RotateActionFinishState();
        }
        MonoSingleton<CLog>.Instance.ErrorLog();
        return null;
    }
}
