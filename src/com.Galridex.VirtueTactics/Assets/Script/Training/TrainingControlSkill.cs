using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tutorial step for a skill. It points at the unit, opens the skill window and highlights its
/// button, then waits for MarkSkill and then MarkSkillExplosion at mapIndex. After that it waits
/// for the skill action to start and end, and finally for the tutorial UI to disappear.
/// </summary>
public class TrainingControlSkill : TrainingControl
{
	// 제어 단계.
    private enum SubState
    {
        ActionPointUnit,
        ProcessSelectUnit,
        ProcessClickButtonSkill,
		ProcessSkillPrepare,
        ProcessSkillStart,
        ProcessSkillEnd,
        /// <summary>
        /// Going Inactive is held back until the tutorial window reports no UI left.
        /// </summary>
        ProcessWaitUIEnd,
        End,
    }

    /// <summary>
    /// Must match the child of TheSkillWnd that the button effect is attached to.
    /// </summary>
    private const string GameObjectNameSkill = "SpriteSkill";
    // 입력 충돌 검사용 레이어 마스크.
    private const int InputRayLayerMask = 1057;
    // "GUI" 레이어.
    private const int LayerGUI = 5;
    
    private int mapIndex;
    private SubState subState;
    private Effect effect;
    /// <summary>
    /// Set in ProcessClickButtonSkill and reused by ProcessSkillPrepare, so the second notice
    /// appears at the same place as the first.
    /// </summary>
    private Vector3 positionUI = Vector3.zero;
    /// <summary>
    /// Shared by OnProcessSkillPrepare and IsSkillHighPriority, and refilled through
    /// GetHighPriorityMarks before each read.
    /// </summary>
    private List<Identifier.Type> highPriorityMarks = new List<Identifier.Type>();
    private EffectManager effectManager;

    // 초기화.
    public TrainingControlSkill() : base() { }
    protected override void OnInit() 
    {
        // "이펙트 메니저"를 가져온다.
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        // 없다면 에러를 출력시키고 응한다.
        if (effectManager == null)
        {
            // With effectManager null, OnProcessSelectUnit returns on every update and the step
            // never leaves ProcessSelectUnit.
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

	// 인수 설정.
    protected override void SetArguments()
	{
		mapIndex = -1;
        mapIndex = (int)GetArgument((int)Argument.Index);
        identifier = (Identifier)GetArgument((int)Argument.Type);
	}
	
	// 제어 시작.
	protected override void OnFire()
	{
        if (identifier == null || selector == null)
        {
            return;
        }

        // 모든 입력을 차단한다.
        BlockAllClick();
        // 모든 UI를 삭제한다.
        DestroyAllUI();
        // "어이밍"을 시작시킨다.
        selector.Do();
        // An already selected unit skips the pointing state.
        selector.DoAimer();

        // 선택된 유닛이면.
        if(IsSelected(identifier.Id) == true)
        {
            // "스킬" 윈도우의 선택을 처리시킨다.
            subState = SubState.ProcessSelectUnit;
        }
        // 그렇지 않다면 처리로
        else
        {
            // 유닛에게 "행동 끝" 지시한다.
            subState = SubState.ActionPointUnit;
        }
	}
	
	// 제어.
	protected override void OnUpdate()
	{
        // 유닛에게 "행동 끝" 지시.
        if(subState == SubState.ActionPointUnit)
        {
            OnActionPointUnit();
        }
        // "스킬" 선택 처리.
        else if (subState == SubState.ProcessSelectUnit)
        {
            OnProcessSelectUnit();
        }
        // "스킬" 버튼 누름 처리.
        else if (subState == SubState.ProcessClickButtonSkill)
        {
            OnProcessClickButtonSkill();
        }
        // "스킬" 준비 처리.
		else if (subState == SubState.ProcessSkillPrepare)
		{
			OnProcessSkillPrepare();
		}
        // "스킬" 사용 처리.
        else if (subState == SubState.ProcessSkillStart)
        {
            OnProcessSkillStart();
        }
        // "스킬" 사용 완료 처리.
        else if (subState == SubState.ProcessSkillEnd)
        {
            OnProcessSkillEnd();
        }
        // 행동 완료 처리.
        else if (subState == SubState.ProcessWaitUIEnd)
        {
            OnProcessWaitUIEnd();
        }
	}

    // 유닛에게 "행동 끝" 지시.
    private void OnActionPointUnit()
    {
        if (identifier == null)
        {
            return;
        }

        // 모든 UI를 삭제한다.
        DestroyAllUI();
        // 해당 식별자를 가리키는 "UI 인디케이터"를 생성한다.
        ShowIndicator(ComputeUIPosition(identifier.transform.position) + Vector3.up * 0.200000f);
        // "스킬" 선택 처리를 시작시킨다.
        subState = SubState.ProcessSelectUnit;
    }
    // "스킬" 선택 처리.
    private void OnProcessSelectUnit()
    {
        if (identifier == null || selector == null || gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null || effectManager == null)
        {
            return;
        }

        // 선택한 유닛이 아니었다면.
        if (IsSelected(identifier.Id) == false)
        {
            // "어이밍"을 중지시키고.
            selector.StopAimer();
            // 종료.
            return;
        }

        // "셀렉터"를 중단시키고,
        selector.Stop();
        // "스킬" 창을 팝업시킨다.
        gameWnd.TheSkillWnd.Show();
        // 모든 UI를 삭제한다.
        DestroyAllUI();
        // 패널 마스크를 모두 삭제한다.
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren();

        // "인디케이터"를 생성하고,
        GameObject gameObject = ShowIndicator(Vector3.zero, false);
        // 없다면 응한다.
        if (gameObject == null)
        {
            // The indicator sits at local (520, -190) and the notice at (220, -190), 300 units to
            // its left. SetScale then widens the notice to 520.
            return;
        }
        // "UI 인디케이터" 위치를 설정하고.
        gameObject.transform.localPosition = new Vector3(520.000000f, -190.000000f, 0.000000f);
        // 튜토리얼 자툰말을 생성하고,
        gameObject = AddNotice(TextType.TrainingControlSkill_OnActionPointUnit, new Vector2(220.000000f, -190.000000f));
        // 튜토리얼 자툰말의 크기를 설정하고.
        SetScale(gameObject);
        
        // 패널 마스크를 생성하고.
        gameWnd.TheGameTrainingTutorialWnd.CreateMask(new Vector2(515.000000f, -250.000000f), new Vector4(0.000000f, 0.000000f, 400.000000f, 400.000000f));
        // 이펙트를 생성한다.
        CreateEffect();

        // 다음 작업을 준비한다.
        subState = SubState.ProcessClickButtonSkill;
    }

    // UI 오브젝트의 크기를 처리합니다.
    private void SetScale(GameObject theGameObject)
    {
        // 없다면 응한다.
        if (theGameObject == null)
        {
            return;
        }
        // "스프라이트"를 얻어오고,
        UISprite sprite = theGameObject.GetComponent<UISprite>();
        // 없다면 응한다.
        if (sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }	
        // 너비를 520으로 설정한다.
        sprite.width = 520;

        // "라벨"을 얻어오고,
        UILabel label = theGameObject.GetComponentInChildren<UILabel>();
        // 없다면 응한다.
        if (label == null)
        {
            // The sprite has already been widened when this fails, so only the label keeps its old
            // width.
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }	
        // 너비를 520으로 설정한다.
        label.width = 520;
    }

    // 이펙트 생성.    
    private void CreateEffect()
    {
        // 이펙트가 없다면.
        if (effect == null)
        {
            // 이펙트를 생성한다.
            effect = effectManager.Create(Effect.Type.UITrainingButton
                , gameWnd.TheSkillWnd.transform.FindChild(GameObjectNameSkill)
                , null
                , true, true);
            // 이펙트가 있다면.
            if (effect != null)
            {
                // 크기를 119% 키운다.
                effect.transform.localScale *= 1.190000f;
            }
        }
    }

    // "스킬" 버튼 누름 처리.
    private void OnProcessClickButtonSkill()
    {
        if (this.identifier == null || mapManager == null || mapManager.TheMapMarker == null || gameWnd == null 
            || gameWnd.TheGameTrainingTutorialWnd == null || selector == null || uiCamera == null)
        {
            // IsClickNotSkill runs before the cancel check. A tap on a MarkAttackHalf tile re-aims
            // and ends this update without any state change.
            return;
        }

        // "스킬을 사용할 수 없는 유닛" 어이밍 영역을 클릭했다면.
        if (IsClickNotSkill() == true)
        {
            // 종료.
            return;
        }

        // 선택한 유닛을 잃어버렸다면.
        if (CheckSelectCancel(this.identifier.TheType) == true)
        {
            // 유닛에게 "행동 끝" 지시로 되돌아간다.
            subState = SubState.ActionPointUnit;
            // 종료.
            return;
        }

        // 보간 처리를 시도한다.
        BlockExceptMapIndex(mapIndex);

        // 스킬 영역인지 체크해서 결과에 따르도록 한다.
        if (mapManager.TheMapMarker.GetMarkType(mapIndex) != Identifier.Type.MarkSkill)
        {
            // 종료.
            return;
        }
        
        // 이펙트가 있다면.
        if (effect != null)
        {
            // 이펙트를 삭제한다.
            effect.Alive = false;
        }
                 
        // 모든 UI를 삭제한다.
        DestroyAllUI();
         
        // "아이디 식별자"를 얻어온다.
        Identifier identifier = mapManager.FindIdentifier(mapIndex);
        // 없다면 응한다.
        if (identifier == null)
        {
            return;
        }
        // 해당 식별자의 위치를 구한다.
        Vector3 position = ComputeUIPosition(identifier.transform.position);
        // 해당 식별자를 가리키는 "UI 인디케이터"를 생성한다.
        GameObject gameObject = ShowIndicator(position + Vector3.up * 0.200000f);
        // 없다면 응한다.
        if (gameObject == null)
        {
            return;
        }
        // "인디케이터" 위치를 저장한다.
        positionUI = gameObject.transform.localPosition + Vector3.left * 250.000000f;
        // 자툰말을 생성하고,
        AddNotice(TextType.TrainingControlSkill_OnProcessClickButtonSkill, positionUI);
        // 패널 마스크를 모두 삭제하고.
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren();
        // 중앙에 패널 마스크를 만든다.
        gameObject = gameWnd.TheGameTrainingTutorialWnd.CreateMask(Vector2.zero, new Vector4(0.000000f, 0.000000f, 700.000000f, 600.000000f));
        // 없다면 응한다.
        if (gameObject == null)
        {
            return;
        }
        // 식별자 위치로 이동시킨다.
        gameObject.transform.position = ComputeUIPosition(identifier.transform.position);
        // 상태를 "스킬 준비" 처리 상태로 전환시킨다.
        subState = SubState.ProcessSkillPrepare;
    }

    // "스킬을 사용할 수 없는 유닛" 어이밍 영역을 클릭했는지 체크한다.
    private bool IsClickNotSkill()
    {
        // Only reacts on the update in which pointer 0 goes down.
        if (MonoSingleton<InputManager>.Instance.DownByArray(0) == false)
        {
            return false;
        }
        // 유닛 조종을 위한 충천을 검사하고.
        GameObject gameObject = selector.GetGameObjectByInputRay(MonoSingleton<InputManager>.Instance.PositionByArray(0), uiCamera, InputRayLayerMask);
        // 히트된 영역이 있따면.
        if (gameObject && gameObject.layer == LayerGUI)
        {
            // 종료.
            return false;
        }

        // 싱글체킹으로도 체크한다.
        gameObject = selector.GetGameObjectByInputRay(MonoSingleton<InputManager>.Instance.PositionByArray(0), Camera.main, InputRayLayerMask);
        // 없다면 응한다.
        if (gameObject == null)
        {
            // Reached only when the uiCamera ray hit nothing on layer 5. The same position and
            // mask are then cast from Camera.main into the world.
            return false;
        }

        // "아이디 식별자"가 없다면.
        Identifier identifier = gameObject.GetComponent<Identifier>();
        // GetComponent looks only on the hit object itself, so the collider must sit on the object
        // carrying Identifier.
        if (identifier == null)
        {
            // 종료.
            return false;
        }

        // "마커"를 얻어온다.
        Identifier.Type markerType = mapManager.TheMapMarker.GetMarkType(identifier.MapIndex);
        // 스킬 시전 불가 어이밍 영역을 클릭하지 않았다면.
        if (markerType != Identifier.Type.MarkAttackHalf)
        {
            // 종료.
            return false;
        }
        // "어이밍" 유닛을 얻어온다.
        Aimer aimerUnit = this.identifier.GetComponent<AimerUnit>();
        // 없다면 응한다.
        if (aimerUnit == null)
        {
            return false;
        }
        // 어이밍을 다시 가리키게 한다.
        aimerUnit.enabled = false;
        // Disabling and re-enabling in the same update runs OnDisable then OnEnable, which
        // restarts the aim on the unit.
        aimerUnit.enabled = true;
        // 종료.
        return true;
    }

    // "스킬" 준비 처리.
	private void OnProcessSkillPrepare()
	{
        if (this.identifier == null || mapManager == null || mapManager.TheMapMarker == null || gameWnd.TheSelectedIndicatorWnd == null)
        {
            return;
        }

        // 선택한 유닛을 잃어버렸다면.
        if (CheckSelectCancel(this.identifier.TheType) == true)
        {
            // 유닛에게 "행동 끝" 지시로 되돌아간다.
            subState = SubState.ActionPointUnit;
            // 종료.
            return;
        }

        // 보간 처리를 시도한다.
        BlockExceptMapIndex(mapIndex);

        // 일단 "최고 우선" 영역인지 알아온다.
        Ability ability = this.identifier.GetComponent<Ability>();
		if (ability == null)
		{
			// Without an Ability the state waits, re-running the cancel check and
			// BlockExceptMapIndex on every pass.
			return;
		}
        ability.Acting.GetHighPriorityMarks(ref highPriorityMarks);

        // "스킬 영역"이 "최우선" 영역이 아니라면.
        if (highPriorityMarks.Contains(Identifier.Type.MarkSkill) == false)
        {
            // 모든 UI를 삭제하고,
            DestroyAllUI();
            // "스킬" 선택 처리로 되돌아간다.
            subState = SubState.ProcessSelectUnit;
            // 종료.
            return;
        }
        
        // "스킬 폭발" 영역인지 확인한다.
        Identifier.Type markType = mapManager.TheMapMarker.GetMarkType(mapIndex);
        // Waits until the marker at mapIndex is MarkSkillExplosion.
        if (markType != Identifier.Type.MarkSkillExplosion)
        {
            return;
        }
        
        // 모든 UI를 삭제한다.
        DestroyAllUI();
        // 마커를 해제시킨다.
        gameWnd.TheSelectedIndicatorWnd.UnselectTile();
        
        // "아이디 식별자"를 얻어온다.
        Identifier identifier = mapManager.FindIdentifier(mapIndex);
        // 없다면 응한다.
        if (identifier == null)
        {
            return;
        }
        // 해당 식별자의 위치를 구한다.
        Vector3 position = ComputeUIPosition(identifier.transform.position);
        // 해당 식별자를 가리키는 "UI 인디케이터"를 생성한다.
        ShowIndicator(position + Vector3.up * 0.200000f, true);
        // 자툰말을 생성한다.
        AddNotice(TextType.TrainingControlSkill_OnProcessSkillPrepare, positionUI);
        
        // 상태를 "스킬 사용" 처리 상태로 전환한다.
        subState = SubState.ProcessSkillStart;
    }

    // "스킬" 사용 처리.
    private void OnProcessSkillStart()
    {
        if (identifier == null || mapManager == null || mapManager.TheMapMarker == null || gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null)
        {
            return;
        }

        // 선택한 유닛을 잃어버렸다면.
        if (CheckSelectCancel(identifier.TheType) == true)
        {
            // 유닛에게 "행동 끝" 지시로 되돌아간다.
            subState = SubState.ActionPointUnit;
            // 종료.
            return;
        }

        // "스킬" 최선 우선 영역이 아니라면.
        if (IsSkillHighPriority() == true)
        {
            // 모든 UI를 삭제한다.
            DestroyAllUI();
            // "스컬" 선택 처리로 되돌아가고.
            subState = SubState.ProcessSelectUnit;
            // 종료.
            return;
        }

        // 스킬 영역을 클릭했다면.
        Identifier.Type markType = mapManager.TheMapMarker.GetMarkType(mapIndex);
        // MarkSkill back at mapIndex sends the flow to ProcessClickButtonSkill, which rebuilds the
        // notice and mask.
        if (markType == Identifier.Type.MarkSkill)
        {
            // "스킬" 버튼 누름 처리로 다시 돌아간다.
            subState = SubState.ProcessClickButtonSkill;
            // 종료.
            return;
        }

        // 보간 처리를 시도한다.
        if (BlockExceptMapIndex(mapIndex) == true)
        {
            // "스킬 폭발 범위" 컴포넌트를 얻어오고,
            Range rangeSkillExplosion = identifier.GetComponent<RangeSkillExplosion>();
            // 없다면 응한다.
            if (rangeSkillExplosion == null)
            {
                // RangeSkillExplosion is fetched only when BlockExceptMapIndex returned true. Its
                // Click then receives the current marker and mapIndex.
                return;
            }

            // 다시 처리한다.
            rangeSkillExplosion.Click(markType, mapIndex);
        }

        // "행동 처리 관리자"를 얻어온다.
        ActionManager actionManager = identifier.GetComponent<ActionManager>();
        // 없다면 응한다.
        if (actionManager == null)
        {
            return;
        }
        
        // "스킬" 중이 아니라면 응한다.
        if (actionManager.IsAction(ActionType.Skill) == false)
        {
            // Advances only once a Skill action is running. ProcessSkillEnd then waits for that
            // action to stop.
            return;
        }
        
        // 모든 UI를 삭제한다.
        DestroyAllUI();
        // 패널 마스크를 모두 삭제한다.
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren();
        // 상태를 "스킬" 사용 완료 처리 상태로 전환시킨다.
        subState = SubState.ProcessSkillEnd;
    }

    // "스킬" 최선 우선 영역인지 알아온다.
    private bool IsSkillHighPriority()
    {
        // Returns true, which the caller treats as a return to ProcessSelectUnit, when identifier
        // or Ability is missing. It also returns true when the acting type is Skill and MarkSkill
        // is not among the high-priority marks. A non-Skill acting type returns false.
        if (identifier == null)
        {
            return true;
        }

        // 일단 "최고 우선" 영역인지 알아온다.
        Ability ability = identifier.GetComponent<Ability>();
    	if (ability == null)
    	{
    		return true;
    	}
        // The shared list is refilled even when the acting type is not Skill.
        ability.Acting.GetHighPriorityMarks(ref highPriorityMarks);
        
        // "스킬" 액팅이 아니라면.
        if (ability.Acting.IsActingType(AbilityActing.ActingType.Skill) == false)
        {
            // "스킬 최우선 영역"이 아니나.
            return false;
        }

        // 최우선 영역이 "스킬 영역"이 아니라면
        if (highPriorityMarks.Contains(Identifier.Type.MarkSkill) == false)
        {
            // 취소 송신.
            return true;
        }

        // "스킬 최우선 영역"이다.
        return false;
    }

    // 트위닝 애니메이션이 끝나면 오브젝트를 삭제합니다.
    private void DestroyTweenEnd(GameObject theGameObject)
    {
        // 없다면 응한다.
        if (theGameObject == null)
        {
            return;
        }
        // "트위닝 스케일"을 가져온다.
        TweenScale tweenScale = theGameObject.GetComponent<TweenScale>();
        // 없다면 응한다.
        if (tweenScale == null)
        {
            // An object without a TweenScale is left in place. With one, Destroy is delayed by the
            // tween's duration in seconds, so a 0.3 duration removes it 0.3 s later.
            return;
        }
        // 트위닝 시간 후에 오브젝트를 삭제시킨다.
        GameObject.Destroy(theGameObject, tweenScale.duration);
    }

    // "스킬" 사용 완료 처리.
    private void OnProcessSkillEnd()
    {
        if (identifier == null || selector == null)
        {
            return;
        }
        // "행동 처리 관리자"를 얻어온다.
        ActionManager actionManager = identifier.GetComponent<ActionManager>();
        // 없다면 응한다.
        if (actionManager == null)
        {
            return;
        }
        
        // "스킬" 중이라면.
        if (actionManager.IsAction(ActionType.Skill) == true)
        {
            // Waits while the Skill action is still running.
            return;
        }
        
        // "셀렉터"는 중단시키고.
        selector.Stop();
        // "어이밍"은 중지시킨다.
        selector.StopAimer();
        // 다음 작업을 실행시킨다.
        subState = SubState.ProcessWaitUIEnd;
    }

    // 행동 완료 처리.
    private void OnProcessWaitUIEnd()
    {
        if (gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null)
        {
            return;
        }

        // UI가 존재한다면.
        if (gameWnd.TheGameTrainingTutorialWnd.IsExistUI() == true)
        {
            // Waits for as long as any tutorial UI remains.
            return;
        }

        // 제어를 비활성화 시킨다.
        state = State.Inactive;
    }
}
