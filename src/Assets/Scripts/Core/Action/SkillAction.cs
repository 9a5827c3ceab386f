/*
 * Runs a unit's skill through a SkillActionStateManager. OnInit finds the AnimatorUnit and the
 * game window under TopWnd. OnAction hands argument 0 to the state manager and enters its Main
 * state, and each fixed update advances the states.
 */
using System;

public class SkillAction : Action {
    private SkillActionStateManager stateManager = // 상태 관리자
        new SkillActionStateManager();
    private AnimatorUnit animatorUnit = null;      // 스크립트 참조
    private GameWnd gameWnd = null;                // 스크립트 참조
    public AnimatorUnit TheAnimatorUnit            // 애니메이터 유닛 스크립트 Get
    { get { return animatorUnit; } }
    public GameWnd TheGameWnd                      // 게임 윈도우 스크립트 Get
    { get { return gameWnd; } }

    protected override void SetType() {
        actionType = ActionType.Skill;
    }

    protected override void OnInit() {
        animatorUnit = GetComponent<AnimatorUnit>();
        if (animatorUnit == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        } // 널 체크
        // States are registered right after the AnimatorUnit lookup, so they exist even if the
        // TopWnd or game window lookup below fails and TheGameWnd stays null.
        stateManager.AddStates(this, stateManager); // 상태 추가
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.
			FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) {
			MonoSingleton<CLog>.Instance.
				ErrorLog(2);
			return;
		} // 널 체크
		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null) {
			MonoSingleton<CLog>.Instance.
				ErrorLog(3);
			return;
		} // 널 체크
    }
    protected override void OnAction() {
        stateManager.AddArgument(GetArgument(0));
        stateManager.ChangeState(SkillActionStateID.Main);
    }
    protected override void OnUpdate() {
    }
    protected override void OnFixedUpdate() {
        stateManager.OnFixedUpdate();
    }
}
