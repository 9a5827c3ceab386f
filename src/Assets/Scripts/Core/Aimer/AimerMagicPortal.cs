/*
 * Aims a two-point portal spell, in which the player picks two different marked tiles and the
 * conduct starts with both map indexes. Entering clears the chosen list and begins at ActionMark.
 * Each click in UpdateAim goes through MultiAim, which rejects repeats, stores the tile and places
 * a preview portal on the first pick. After the second pick, DoConduct removes the preview and
 * starts the ConductMagic, and UpdateConduct waits for it before Complete stops the aimer; Leaving
 * also clears any preview.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AimerMagicPortal : Aimer {
    private enum SubState { ActionMark, UpdateAim, UpdateConduct, Complete }
    /// <summary>
    /// MultiAim's result. Fail means the click was not accepted, Success that a tile was stored but
    /// the list is not yet full, and Complete that it holds MaxTarget tiles.
    /// </summary>
    private enum MultiAimType { Complete, Success, Fail }
    private const float Length = 0.3f;              // 입력 인식 최소 길이
    private const int MaxTarget = 2;                // 최대 대상 수
    private const string GameObjectNameMark = "Mark"; // 게임오브젝트명
    private float lapse = 0.0f;                     // 경과 시간
	private SubState subState = SubState.ActionMark; // 서브 상태
    private Conduct conduct = null;                 // 스크립트 참조
    private ItemManager itemManager = null;         // 스크립트 참조
    /// <summary>
    /// Preview placed at the first chosen tile; DoConduct and Leaving both clear it.
    /// </summary>
    private Item itemPortalTemp = null;             // 포탈 임시화
    private Dictionary<Conduct.Type, Conduct> conducts =       // 시행자 목록
        new Dictionary<Conduct.Type, Conduct>();
    private AimerRangeMagicManager aimerRangeManager = // 마법 관련 조준 범위 관리자
        new AimerRangeMagicManager();
    /// <summary>
    /// Tiles accepted so far, in click order; DoConduct passes their map indexes in that order.
    /// </summary>
    private List<Identifier> identifiers =              // 선택한 조준 식별자들
        new List<Identifier>();

    protected override void OnInit() {
        itemManager = MonoSingleton<UtilManager>.Instance.
            FindComponent<ItemManager>("ItemManager");
        if (itemManager == null) {
            MonoSingleton<CLog>.Instance.
                ErrorLog(6);
            return;
        } // 널 체크
        AddConducts();
		aimerRangeManager.Init(this);
    }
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
        // Cleared on each activation so picks from an earlier aim do not carry over.
        identifiers.Clear();
		subState = SubState.ActionMark;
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
        if (itemPortalTemp != null) {
            itemPortalTemp.ClearLive();
        }
    }
	protected override void Reason() {
		if (subState == SubState.Complete) {
			Stop();
		} // 중지
	}
	protected override void Act() {
        if (subState == SubState.ActionMark) {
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
	private void OnActionMark() {
        if (!aimerRangeManager.Active()) {
			subState = SubState.Complete;
			return;
        } // 조준자를 가동하지 못했을 경우
        // Starts the 0.3 s window checked in OnUpdateAim; with no click by then, the range is
        // activated again.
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
			uiCamera == null || markSelector == null) {
            return;
        } // 널 체크
		// A UI camera hit on layer 5, the UI layer, means the click was on the interface, so it is
		// dropped before the main camera ray is cast.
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
		Conduct.Type conductType = aimerRangeManager.
			Click(markType, cursorIdentifier.MapIndex);
        // For example, a first valid click stores one tile and returns Success, so the tile is
        // confirmed and aiming restarts. A second, different click returns Complete and falls
        // through to DoConduct. Clicking the first tile again returns Fail.
        MultiAimType multiType = MultiAim(conductType, cursorIdentifier);
        // 재선택 해야 하는 경우
        if (multiType == MultiAimType.Fail) {
            markSelector.Select(Identifier.Type.MarkTileSelected,
                cursorIdentifier, markType);
			subState = SubState.ActionMark;
			return;
        } // 성공했지만 타겟이 더 필요한 경우
        else if (multiType == MultiAimType.Success) {
            markSelector.Select(Identifier.Type.MarkTileConfirm,
                cursorIdentifier, markType);
            aimerRangeManager.Inactive();
            subState = SubState.ActionMark;
        }
        // 시행자를 가동하지 못했을 경우
        else if (DoConduct(conductType) == false) {
            markSelector.Select(Identifier.Type.MarkTileSelected,
                cursorIdentifier, markType);
            subState = SubState.ActionMark;
            return;
        }
		// 타겟을 보유하는 경우
        else
        {
            markSelector.Select(Identifier.Type.MarkTileConfirm,
                cursorIdentifier, Identifier.Type.None);
            aimerRangeManager.Inactive();
            subState = SubState.UpdateConduct;
        }
    }
    /// <summary>
    /// Remembers the conduct, clears the preview portal, adds each chosen tile's map index as an
    /// argument and starts the conduct. Returns false when no conduct is registered for the type or
    /// it is null.
    /// </summary>
    private bool
        DoConduct(Conduct.Type type) {
        // 시행자를 얻지 못했을 경우
        if (conducts.ContainsKey(type) == false) {
            return false;
        } // 널 체크
        conduct = conducts[type];
        if (conduct == null) {
            return false;
        } // 널 체크
        if (itemPortalTemp != null) {
            itemPortalTemp.ClearLive();
        }
        foreach (Identifier identifier in identifiers) {
            conduct.AddArgument(identifier.MapIndex);
        }
        conduct.Do();
        return true;
    }
    private void OnUpdateConduct() {
        if (conduct == null) {
            return;
        } // 널 체크
        if (conduct.IsActive()) {
            return;
        } // 시행 중인 경우
        subState = SubState.Complete;
    }
    /// <summary>
    /// An unregistered conduct type and a tile already chosen (same Id) are both rejected without
    /// changing the list.
    /// </summary>
    private MultiAimType MultiAim(Conduct.Type theType, Identifier theIdentifier) {
        // 시행자를 얻지 못했을 경우
        if (conducts.ContainsKey(theType) == false) {
            return MultiAimType.Fail;
        }
        // 동일한 조준지를 선택했을 경우
        if (identifiers.Exists(x => x.Id == theIdentifier.Id)) {
            return MultiAimType.Fail;
        }
        identifiers.Add(theIdentifier);
        // The preview is placed only on the first pick.
        if (identifiers.Count == 1) {
            CreateItemPortalTemp(theIdentifier.MapIndex);
        }
        if (identifiers.Count < MaxTarget) {
            return MultiAimType.Success;
        }
        return MultiAimType.Complete;
    }
	/// <summary>
	/// Creates a portal item of this aimer's team at the index, then disables its BoxCollider and
	/// hides each child whose name contains "Mark", so rays pass through the preview.
	/// </summary>
	private void CreateItemPortalTemp(int mapIndex) {
        if (itemManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        } // 널 체크
        itemPortalTemp = itemManager.Create(Identifier.Type.ItemPortal, mapIndex,
            identifier.TheTeam, -1);
        if (itemPortalTemp == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        } // 널 체크
        BoxCollider collider = itemPortalTemp.GetComponent<BoxCollider>();
        if (collider == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
        } // 널 체크
        collider.enabled = false;
        foreach (Transform child in itemPortalTemp.transform) {
            if (child.name.ToString().Contains(GameObjectNameMark)) {
                child.gameObject.SetActive(false);
            }
        }
    }
}
