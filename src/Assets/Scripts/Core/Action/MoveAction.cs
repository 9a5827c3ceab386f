/*
 * Moves a unit along a path between two map grid indexes. OnInit resolves the map, unit,
 * path-finding, animator, game window, ability and identifier components, then registers the
 * states on a MoveActionStateManager. OnAction reads the departure and arrival indexes and asks
 * AStar for a path. It then moves the unit's entry in the unit manager's map index to the arrival
 * cell and starts the state machine at DecideMove. Each fixed update is forwarded to the state
 * manager, and OnFinished runs the Ability's after-move hook.
 */
using UnityEngine;
using System;

public class MoveAction : Action {
    public const float OneGridLength = 1.0f;             // 한칸의 길이
    private MoveActionStateManager stateManager =        // 상태 관리자
        new MoveActionStateManager();
	private MapManager mapManager = null;                // 스크립트 참조
	private UnitManager unitManager = null;              // 스크립트 참조
	private AStar astar = null;                          // 스크립트 참조
    private AnimatorUnit animatorUnit = null;            // 스크립트 참조
	private GameWnd gameWnd = null;                      // 스크립트 참조
    private Ability ability = null;						 // 스크립트 참조
    private Identifier identifier = null;                // 스크립트 참조

    /// <summary>
    /// Set from argument 1 on every OnAction call, before the path is checked, so it holds the
    /// requested target even when no path is found; -1 until the first call.
    /// </summary>
    private int arriveMapIndex = -1;                     // 마지막 그리드 인덱스
    public UnitManager TheUnitManager                    // 유닛 관리자 스크립트 Get
    { get { return unitManager; } }
    public AnimatorUnit TheAnimatorUnit             // 애니메이터 유닛 스크립트 Get
    { get { return animatorUnit; } }
    public GameWnd TheGameWnd                       // 게임 윈도우 스크립트 Get
    { get { return gameWnd; } }
    public MapManager TheMapManager                 // 맵 매니저 스크립트 Get
	{ get { return mapManager; } }
    public int ArriveMapIndex                            // 마지막 그리드 인덱스 Get
    { get { return arriveMapIndex; } }

    protected override void SetType() {
        actionType = ActionType.Move;
    }
    /// <summary>
    /// Each lookup ends the method with its own error code (1 to 8), so AddStates runs only when
    /// every reference was found.
    /// </summary>
    protected override void OnInit() {
		mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
		if (mapManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		} // 널 체크
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        } // 널 체크
        astar = MonoSingleton<UtilManager>.Instance.FindComponent<AStar>("AStar");
        if (astar == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        } // 널 체크
        animatorUnit = GetComponent<AnimatorUnit>();
        if (animatorUnit == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        } // 널 체크
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.
			FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) {
			MonoSingleton<CLog>.Instance.
				ErrorLog(5);
			return;
		} // 널 체크
		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null) {
			MonoSingleton<CLog>.Instance.
				ErrorLog(6);
			return;
		} // 널 체크
        ability = GetComponent<Ability>();
        if (ability == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        } // 널 체크
        identifier = GetComponent<Identifier>();
        if (identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        } // 널 체크

        stateManager.AddStates(this, stateManager); // 상태 추가
    }
    protected override void OnAction() {
        if (stateManager == null || ability == null || identifier == null) {
            return;
        } // 널 체크
		// Argument 0 is the departure grid index and argument 1 the arrival index. Both are
		// unboxed to int, which throws if either was stored as another type.
		int departureIndex = (int)GetArgument(0);
		arriveMapIndex = (int)GetArgument(1);
        // A null path means there is no route, so Finished ends the action without moving.
        stateManager.PathIndexes = astar.FindPath(departureIndex, arriveMapIndex, false);
        if (stateManager.PathIndexes == null) {
            Finished();
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        // The unit manager's index table moves from the unit's current cell to the arrival cell
        // before any movement state runs. If the change is refused, the action ends.
        if (!(unitManager.MapIndex.Change(identifier.MapIndex, arriveMapIndex))) {
            Finished();
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // The states are driven from OnFixedUpdate, not OnUpdate.
        stateManager.ChangeState(MoveActionStateID.DecideMove);
        stateManager.UpdateDepartureIndex = departureIndex;

        ability.ActionBeforeMove();

        MonoSingleton<SoundManager>.Instance.Play(
            ability.GetSoundMove(), identifier.Id);
    }
    protected override void OnUpdate() {
    }
    protected override void OnFixedUpdate() {
        stateManager.OnFixedUpdate();
    }
    protected override void OnFinished() {
        ability.ActionAfterMove();
    }
	/// <summary>
	/// Returns the last path entry, or -1 when there is no path or it is empty; for a path [12, 13,
	/// 23] this gives 23.
	/// </summary>
	public int ArrivalMapIndex() // 도착 위치의 그리드 인덱스를 반환한다
	{
		if (stateManager.PathIndexes == null) {
			return -1;
		} // 널 체크
		if (stateManager.PathIndexes.Count == 0) {
			return -1;
		}
		return stateManager.
			PathIndexes[stateManager.PathIndexes.Count - 1];
	}
	/// <summary>
	/// Returns the first path entry, or -1 for a missing or empty path; for [12, 13, 23] this gives
	/// 12.
	/// </summary>
	public int DepartureMapIndex() // 출발 위치의 그리드 인덱스를 반환한다
	{
		if (stateManager.PathIndexes == null) {
			return -1;
		} // 널 체크
		if (stateManager.PathIndexes.Count == 0) {
			return -1;
		}
		return stateManager.
			PathIndexes[0];
	}
}
