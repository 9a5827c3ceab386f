using System.Collections.Generic;
using UnityEngine;
 
/// <summary>
/// State machine for aiming. ActionMark shows the ranges, UpdateAim waits for a tap, UpdateConduct
/// waits for the chosen conduct to finish, and Complete makes Reason stop the state.
/// </summary>
public class AimerUnit : Aimer {	
	/// <summary>
	/// Seconds without input in UpdateAim before the ranges are rebuilt through ActionMark.
	/// </summary>
	private const float Length = 0.3f;
	private const int RayLayerMask = 1057;
	private const int UILayer = 5;
	private enum SubState {
		ActionMark,
		UpdateAim,
		UpdateConduct,
		Complete
	}
	
	// 범위
	private AimerRangeManager aimerRangeManager = new AimerRangeManager();
	// UI에 표시되는 공격력을 변경한다.
	private UIAttackValueChanger uiAttackValueChanger = new UIAttackValueChanger();
	// 유닛 범위 정보를 보낸다.
	private UnitRangeSender unitRangeSender = new UnitRangeSender();
	private float lapse;
	private SubState subState;
	private Conduct conduct;
	// 타입별 행위들.
	private Dictionary<Conduct.Type, Conduct> conducts = new Dictionary< Conduct.Type, Conduct >();
	//==========================================================================
	//						프로토타입
	//==========================================================================
	protected override void OnInit() {
		AddConducts();
		aimerRangeManager.Init(this);
		uiAttackValueChanger.Init(this);
		unitRangeSender.Init();
	}

	protected void AddConducts() {
		conducts.Add( Conduct.Type.Attack, GetComponent<ConductAttack>() );
		conducts.Add( Conduct.Type.Move, GetComponent<ConductMove>() );
		conducts.Add( Conduct.Type.Skill, GetComponent<ConductSkill>() );
		// GetComponent may store null here; DoConduct treats a null entry as no conduct.
		conducts.Add( Conduct.Type.Summon, GetComponent<ConductSummon>() );
	}

	protected override void Entering() {
		if(gameWnd == null || markSelector == null || identifier == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		// Entering always restarts at ActionMark and drops any previous conduct.
		subState = SubState.ActionMark;
		conduct = null;

		// 폭발 범위 타일을 리셋한다.
		aimerRangeManager.ResetRangeExplosion();
		
		
		// For hidden-UI units the explosion reset still happens, but no selection mark, indicator
		// or range info is sent.
		if(IsHideUI()) return;

		// 유닛 선택 마크를 활성화 한다.
		markSelector.Select(Identifier.Type.MarkUnitSelected, identifier);
		
		// 타일 선택 인디케이터 비 활성화 한다.
		gameWnd.TheSelectedIndicatorWnd.UnselectTile();
		// 상대 플레이어에게 유닛 범위 정보를 보낸다.
		unitRangeSender.Do(identifier, SendActionTellUnitRange.Type.SelectUnit, identifier.Id);
	}
	
	// UI를 숨겨야 할 대상인지 체크한다.
	private bool IsHideUI() {
		if(identifier == null) return false;
		// 상대 팀 유닛이 있는가?
		if(identifier.TheTeam == Identifier.Team.My) return false;
		// 상대 버프가 있는가?
		Buff[] buffs = GetComponents<Buff>();
		foreach(Buff buff in buffs) {
			if(buff.IsHideUI()) return true;
		}
		return false;
	}

	protected override void Leaving() {
		if( markSelector == null || gameWnd == null ) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		// 범위 마크를 끈다.
		aimerRangeManager.Inactive();
		// 유닛 선택 마크를 비 활성화 한다.
		markSelector.Unselect(Identifier.Type.MarkUnitSelected);
		// 타일 선택 마크를 비 활성화 한다.
		markSelector.Unselect(Identifier.Type.MarkTileSelected);
		// 타일 선택 인디케이터 비 활성화 한다.
		gameWnd.TheSelectedIndicatorWnd.UnselectTile();
		// UI에 표시하는 공격력을 기본으로 되돌린다.
		uiAttackValueChanger.DoNormal();
	}
	
	protected override void Reason() {
		if(subState == SubState.Complete) Stop();
	}

	protected override void Act() {
		switch(subState) {
		case SubState.ActionMark:
			input.OnUpdate();
			OnActionMark();
			break;
		case SubState.UpdateAim:
			input.OnUpdate();
			OnUpdateAim();
			break;
		case SubState.UpdateConduct:
			// Input is not polled while a conduct runs.
			OnUpdateConduct();
			break;
		}
	}

	// 행위별 액션 마크 시작
	private void OnActionMark() {
		if(gameWnd == null) return;
		
		if( identifier.TheState == Identifier.State.Die || identifier.TheState == Identifier.State.Suspend ) {
			subState = SubState.Complete;
			return;
		}
		
		// 상대 버프가 있으면 UI 관련 기능을 제한한다.
		if(IsHideUI()) {
			// The state stays in ActionMark and retries every frame without showing marks.
			return;
		}

		// False means nothing is acting or a dependency is missing, and aiming ends. Only the own
		// team sees the notice.
		if(!aimerRangeManager.Active()) {
			// 자신 팀일 때만 알림을 표시한다.
			if( identifier.TheTeam == Identifier.Team.My ) {
				gameWnd.TheNoticeWnd.Do( MonoSingleton<TextManager>.Instance.GetValue(TextType.AimerUnit_OnActionMark), 25 );
			}
			
			subState = SubState.Complete;
			return;
		}
		
		lapse = Time.time;
		subState = SubState.UpdateAim;
	}
	
	// 입력을 기다린다.
	private void OnUpdateAim() {
		if(!input.On()) {
			// 일정 시간 동안 입력을 받지 못했다면 액션을 다시 시작한다.
			if(Time.time - lapse > Length) {
				subState = SubState.ActionMark;
			}
			return;
		}
		// The tap is consumed before the checks below, so a rejected tap is lost, not reread.
		input.Off();
		
		// Returns here stay in UpdateAim; lapse is not reset, so the timeout still rebuilds the
		// ranges.
		if(mapManager == null || selector == null || uiCamera == null || gameWnd == null || markSelector == null) return;
		// 자신 팀이 아니라면 빠져나간다.
		if(identifier.TheTeam != Identifier.Team.My) return;
		
		// UI 레이를 쏜다.
		GameObject hitGameObject = selector.GetGameObjectByInputRay(input.Position, uiCamera, RayLayerMask);
		// UI가 있다면 타일 절대로 선택되면 안된다.
		if(hitGameObject && hitGameObject.layer == UILayer) return;
		
		// 게임 오브젝트가 레이에 충돌했는지 직접 검사한다.
		hitGameObject = selector.GetGameObjectByInputRay(input.Position, Camera.main, RayLayerMask);
		if(hitGameObject == null) return;
		// 유닛 식별자가 존재하는 지 체크한다.
		Identifier selectedIdentifier = hitGameObject.GetComponent<Identifier>();
		if(selectedIdentifier == null) return;

		// 마크 타입을 얻는다.
		Identifier.Type markType = mapManager.TheMapMarker.GetMarkType(selectedIdentifier.MapIndex);

		// 선택 인디케이터를 활성화 한다.
		gameWnd.TheSelectedIndicatorWnd.SelectTile(selectedIdentifier, markType, identifier);
		// 범위 클릭을 실행한다.
		Conduct.Type result = aimerRangeManager.Click(markType, selectedIdentifier.MapIndex);
		// With no conduct for the result, the tap only selects the tile: range info is sent, the
		// shown attack changes, and the ranges are redrawn.
		if(!DoConduct(result, selectedIdentifier.MapIndex)) {
			// 상대 플레이어에게 유닛 범위 정보를 보낸다.
			unitRangeSender.Do(identifier, SendActionTellUnitRange.Type.SelectTile, selectedIdentifier.MapIndex);
		
			// UI에 표시하는 공격력을 변경한다.
			uiAttackValueChanger.Do(markType, selectedIdentifier.MapIndex);
		
			markSelector.Select(Identifier.Type.MarkTileSelected, selectedIdentifier, markType);
			
			subState = SubState.ActionMark;
			return;
		}

		// Showing the confirm mark also hides the tile-selected mark, through
		// MarkSelectConfirm.UnselectType.
		markSelector.Select(Identifier.Type.MarkTileConfirm, selectedIdentifier);
		// 범위 마크를 끈다.
		aimerRangeManager.Inactive();
		// 선택 인디케이터를 비 활성화 한다.
		gameWnd.TheSelectedIndicatorWnd.UnselectTile();
		
		subState = SubState.UpdateConduct;
	}
	
	private bool DoConduct(Conduct.Type type, int mapIndex) {
		if(!conducts.ContainsKey(type)) return false;
		conduct = conducts[type];
		if(conduct == null) return false;
		// mapIndex is boxed and passed as the conduct's argument before Do.
		conduct.AddArgument( (object)mapIndex );
		conduct.Do();
		return true;
	}
	
	// 타일을 선택하고 행위를 수행한다.
	private void OnUpdateConduct() {
		if(conduct == null) return;
		// 행위등의 액션을 체크한다.
		if(conduct.IsActive()) return;
		
		// UI에 표시하는 공격력을 변경한다.
		uiAttackValueChanger.DoNormal();				
		
		subState = SubState.ActionMark;
	}
	
	// 공격, 스킬을 수행중인지 체크한다.
	public override bool IsAttackConducting() {
		if(conduct == null) return false;
		// Only attack and skill conducts count; move and summon do not.
		if(conduct.TheType != Conduct.Type.Attack && conduct.TheType != Conduct.Type.Skill) return false;
		if(!conduct.IsActive()) return false;
		
		return true;
	}
	
	// 대리 제어 기능용 : 상대 유닛 범위 클릭
	public void OpponentUnitRangeClick( int mapIndex ) {
		if(mapManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		// 상대 팀이 아니라면 체크하지 않는다.
		if(identifier.TheTeam != Identifier.Team.Opponent) return;
		
		// 마크 타입을 얻는다.
		Identifier.Type markType = mapManager.TheMapMarker.GetMarkType(mapIndex);
		
		// 범위 클릭 실행
		aimerRangeManager.Click(markType, mapIndex);
				
		// UI에 표시되는 공격력을 변경한다.
		uiAttackValueChanger.Do(markType, mapIndex);
	}
	
	// 대리 제어 기능용 : 상대 유닛 범위 무브
	public void OpponentUnitRangeMove() {
		// 상대 팀이 아니라면 체크하지 않는다.
		if(identifier.TheTeam != Identifier.Team.Opponent) return;
		
		// 범위 마크를 끈다.
		aimerRangeManager.Inactive();
		
		// UI에 표시되는 공격력을 변경한다.
		uiAttackValueChanger.DoNormal();		
	}
}
