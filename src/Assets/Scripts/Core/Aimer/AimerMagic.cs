/*
 * Aims a magic spell through a sub-state machine that the base Aimer advances each frame, calling
 * Reason and then Act while active. Entering resets to ActionNoneSelect. A spell with a MarkMagic
 * range then goes to ActionMark and UpdateAim, where the range manager turns a click on a marked
 * tile into a conduct type. A spell without one is cast at once if CheckNoneSelect allows it.
 * After a ConductMagic starts, UpdateConduct waits for it to stop, and Complete makes Reason call
 * Stop, whose Leaving clears the range and tile selection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AimerMagic : Aimer {
	private enum SubState { ActionNoneSelect, ActionMark,
        UpdateAim, UpdateConduct, Complete }
    /// <summary>
    /// Seconds UpdateAim waits for a click before returning to ActionMark, which activates the
    /// range again and restarts the wait.
    /// </summary>
    private const float Length = 0.3f;              // 입력 인식 최소 길이
    private float lapse = 0.0f;                     // 경과 시간
	private SubState subState = SubState.ActionNoneSelect; // 서브 상태
    private Conduct conduct = null;                 // 스크립트 참조
    private Dictionary<Conduct.Type, Conduct> conducts =       // 시행자 목록
        new Dictionary<Conduct.Type, Conduct>();
    private AimerRangeMagicManager aimerRangeManager = // 마법 관련 조준 범위 관리자
        new AimerRangeMagicManager();

    /// <summary>
    /// Subclasses report here whether a target-free cast has anything to hit. Returning false shows
    /// a notice and ends aiming.
    /// </summary>
    protected virtual bool CheckNoneSelect() { return true; } // 비 선택을 체크한다
	protected override void OnInit() {
        AddConducts();
        aimerRangeManager.Init(this);
    }
    /// <summary>
    /// Dictionary.Add throws on a repeated key, so this runs once per instance. A missing
    /// ConductMagic is stored as null and rejected later by DoConduct.
    /// </summary>
    private void AddConducts() {
        // 마법
        conducts.Add(Conduct.Type.Magic, GetComponent<ConductMagic>());
    }
	protected override void Entering() {
		if (markSelector == null) {
			MonoSingleton<CLog>.Instance.
				ErrorLog();
			return;
		} // 널 체크
        conduct = null;
		subState = SubState.ActionNoneSelect;
	}
	protected override void Leaving() {
		if (markSelector == null || gameWnd == null) {
			MonoSingleton<CLog>.Instance.
				ErrorLog();
			return;
		} // 널 체크
        aimerRangeManager.Inactive();
        gameWnd.TheSelectedIndicatorWnd.UnselectTile();
		markSelector.Unselect(Identifier.Type.MarkTileSelected);
	}
	protected override void Reason() {
		if (subState == SubState.Complete) {
			Stop();
		} // 중지
	}
	protected override void Act() {
        if (subState == SubState.ActionNoneSelect) {
            OnActionNoneSelect();
        } // 비 선택 행동
		else if (subState == SubState.ActionMark) {
			input.OnUpdate();
			OnActionMark();
		} // 마크 행동
        else if (subState == SubState.UpdateAim) {
            input.OnUpdate();
            OnUpdateAim();
        } // 조준 갱신
        else if (subState == SubState.UpdateConduct) {
            OnUpdateConduct();
        } // 시행 갱신
    }
    private void OnActionNoneSelect() {
        if (gameWnd == null) {
            MonoSingleton<CLog>.Instance.
                ErrorLog();
            subState = SubState.Complete;
            return;
        } // 널 체크
        // Spells whose range manager holds a MarkMagic range are aimed at a tile; all others take
        // the no-target path below.
        if (aimerRangeManager.IsHave(Identifier.Type.MarkMagic)) {
            subState = SubState.ActionMark;
            return;
        } // 범위를 보유중인 경우
		// 비 선택 상태를 체크한다
        if (CheckNoneSelect() == false) {
            gameWnd.TheNoticeWnd.
                Do(MonoSingleton<TextManager>.Instance.
                    GetValue(TextType.AimerMagic_OnActionNoneSelect),
                    25);
            subState = SubState.Complete;
            return;
        }
        // 시행자를 가동하지 못했을 경우
        if (DoConduct(Conduct.Type.Magic, -1) == false) {
            subState = SubState.Complete;
            return;
        }
        subState = SubState.UpdateConduct;
    }
	private void OnActionMark() {
        if (!aimerRangeManager.Active()) {
			subState = SubState.Complete;
			return;
        } // 조준자를 가동하지 못했을 경우
        // Starts the timeout checked in OnUpdateAim. For example, if the range activates at 10.0 s
        // and there is no click, the state returns to ActionMark on the first frame after 10.3 s.
        lapse = Time.time;
		subState = SubState.UpdateAim;
    }
    private void OnUpdateAim() {
        // 입력을 얻지 못했을 경우
        if (input.On() == false) {
            // 최소 길이가 넘었을 경우
            if (Time.time - lapse > Length) {
                subState = SubState.ActionMark;
            }
            return;
        }
        // 입력 유무를 끈다
        input.Off();
        if (mapManager == null || selector == null ||
			uiCamera == null || gameWnd == null ||
			markSelector == null) {
            return;
        } // 널 체크
		// A hit on layer 5, Unity's UI layer, means the click landed on the interface and is
		// ignored. Only otherwise is the main camera's ray used to find the tile.
		GameObject gameObject = selector.GetGameObjectByInputRay(input.Position, uiCamera, 1057);
		if (gameObject && gameObject.layer == 5)
        {
            return;
        } // UI 레이어의 경우 갱신을 취소한다
		gameObject = selector.GetGameObjectByInputRay(input.Position, Camera.main, 1057);
		if (gameObject == null)
        {
			return;
		} // 널 체크
		Identifier cursorIdentifier = gameObject.GetComponent<Identifier>();
		if (cursorIdentifier == null)
        {
			return;
		} // 널 체크
		Identifier.Type markType = mapManager.
			TheMapMarker.GetMarkType(cursorIdentifier.MapIndex);
        gameWnd.TheSelectedIndicatorWnd.SelectTile(cursorIdentifier,
            markType, identifier);
		// The range manager maps the mark under the cursor to a conduct type. If no conduct is
		// registered for that type, the tile is only shown as selected and aiming resumes.
		Conduct.Type conductType = aimerRangeManager.
			Click(markType, cursorIdentifier.MapIndex);
        // 시행자를 가동하지 못했을 경우
        if (DoConduct(conductType, cursorIdentifier.MapIndex) == false) {
            markSelector.Select(Identifier.Type.MarkTileSelected,
                cursorIdentifier, markType);
			subState = SubState.ActionMark;
			return;
        }
        markSelector.Select(Identifier.Type.MarkTileConfirm,
            cursorIdentifier, Identifier.Type.None);
        aimerRangeManager.Inactive();
        subState = SubState.UpdateConduct;
    }
    /// <summary>
    /// Remembers the conduct for OnUpdateConduct and adds the map index and then -1 as its
    /// arguments before starting it. Returns false when no conduct is registered or the stored one
    /// is null.
    /// </summary>
    private bool DoConduct(Conduct.Type type, int mapIndex) {
        // 시행자를 얻지 못했을 경우
        if (conducts.ContainsKey(type) == false) {
            return false;
        } // 널 체크
        conduct = conducts[type];
        if (conduct == null) {
            return false;
        } // 널 체크
        conduct.AddArgument(mapIndex);
		conduct.AddArgument(-1);
        conduct.Do();
        return true;
    }
    /// <summary>
    /// Polls until the conduct is no longer active, then sets Complete so the next Reason call
    /// stops the aimer.
    /// </summary>
    private void OnUpdateConduct() {
        if (conduct == null) {
            return;
        } // 널 체크
        if (conduct.IsActive()) {
            return;
        } // 시행 중인 경우
        subState = SubState.Complete;
    }
}
