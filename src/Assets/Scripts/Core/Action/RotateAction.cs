/*
 * Turns a unit through a RotateActionStateManager. OnInit finds the AnimatorUnit and registers the
 * states, OnAction hands argument 0 to the state manager and enters its Main state, and each fixed
 * update advances it.
 */
using System;

public class RotateAction : Action {
    private RotateActionStateManager stateManager = // 상태 관리자
        new RotateActionStateManager();
    private AnimatorUnit animatorUnit = null;       // 스크립트 참조
    public AnimatorUnit TheUnitControl              // 유닛제어 스크립트 Get
    { get { return animatorUnit; } }

    protected override void SetType() {
        actionType = ActionType.Rotate;
    }
    protected override void OnInit() {
        animatorUnit = GetComponent<AnimatorUnit>();
        if (animatorUnit == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        } // 널 체크
        stateManager.AddStates(this, stateManager); // 상태 추가
    }
    /// <summary>
    /// Argument 0 is passed through unchanged; what it means is left to the state manager.
    /// </summary>
    protected override void OnAction() {
        stateManager.AddArgument(GetArgument(0));
        stateManager.ChangeState(RotateActionStateID.Main);
    }
    protected override void OnUpdate() {
    }
    protected override void OnFixedUpdate() {
        stateManager.OnFixedUpdate();
    }
}
