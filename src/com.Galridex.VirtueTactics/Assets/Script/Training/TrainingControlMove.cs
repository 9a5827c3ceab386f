using UnityEngine;

/// <summary>
/// Tutorial step for moving a unit. It points at the unit, waits for it to be selected, and waits
/// until it stands on mapIndex with an action running. It then waits for that action to finish and
/// goes Inactive.
/// </summary>
public class TrainingControlMove : TrainingControl
{
	// 제어 단계.
    private enum SubState
    {
        ActionPointUnit,
        ProcessSelectUnit,
        ProcessMove,
        ProcessMoveEnd,
        End,
    }
	
    private int mapIndex;
    private bool explanation;
    private SubState subState;

	// 초기화.
	public TrainingControlMove() : base() { }
    protected override void OnInit() { }

	// 인수 설정.
    protected override void SetArguments()
	{
		mapIndex = -1;
        mapIndex = (int)GetArgument((int)Argument.Index);
        // Here the Type slot must hold an Identifier and the Explanation slot a bool, or the casts
        // throw.
        identifier = (Identifier)GetArgument((int)Argument.Type);
        explanation = (bool)GetArgument((int)Argument.Explanation);
	}
	
	// 제어 시작.
	protected override void OnFire()
	{
        // Returning here leaves subState unchanged; on first use that is ActionPointUnit, the
        // enum's zero value.
        if (identifier == null || selector == null)
        {
            return;
        }

        // 모든 입력을 차단한다.
        BlockAllClick();
        // 모든 UI를 삭제한다.
        DestroyAllUI();
        // "어이밍"을 시작한다.
        selector.Do();
        // An already selected unit skips the pointing state and goes straight to
        // ProcessSelectUnit.
        selector.DoAimer();

        // 선택된 상태라면.
        if (IsSelected(identifier.Id) == true)
        {
            // "이동" 윈도우의 선택을 처리한다.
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
        if (subState == SubState.ActionPointUnit)
        {
            OnActionPointUnit();
        }
        // "이동" 선택 처리.
        else if (subState == SubState.ProcessSelectUnit)
        {
            OnProcessSelectUnit();
        }
        // "이동" 위치 선택 처리.
        else if (subState == SubState.ProcessMove)
        {
            OnProcessMove();
        }
        // "이동" 선택 완료 처리 대기.
        else if (subState == SubState.ProcessMoveEnd)
        {
            OnProcessMoveEnd();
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
        // 선택한 유닛을 선택시킨다.
        subState = SubState.ProcessSelectUnit;
    }
    // "이동" 선택 처리.
    private void OnProcessSelectUnit()
    {
        // this.identifier is the unit being moved. A local named identifier further down refers to
        // whatever stands at mapIndex.
        if (this.identifier == null || mapManager == null || gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null || selector == null)
        {
            return;
        }

        // 선택된 유닛이 아니라면 어이밍으로 가리킨다.
        if (IsSelected(this.identifier.Id) == false)
        {
            // "셀렉터"로 포커스 하고.
            selector.Do();
            // "어이밍"은 중지시킨다.
            selector.StopAimer();
            // 종료.
            return;
        }

        // "셀렉터"는 중단시키고.
        selector.Stop();
        // "스킬" 윈도우가 팝업됐다면 사라지게 한다.
        gameWnd.TheSkillWnd.Hide();
        // 모든 UI를 삭제한다.
        DestroyAllUI();

        // "공격" 버튼을 가리키기 위한 보간 처리를 한다.
        BlockExceptMapIndex(mapIndex);

        // "아이디 식별자"를 얻어온다.
        Identifier identifier = mapManager.FindIdentifier(mapIndex);
        // 없다면 종료한다.
        if (identifier == null)
        {
            return;
        }

        // "인디케이터"를 생성하고,
        GameObject gameObject = ShowIndicator(ComputeUIPosition(identifier.transform.position) + Vector3.up * 0.200000f);
        // 없다면 응한다.
        if (gameObject == null)
        {
            // Without an explanation, only the indicator is shown, with no notice and no mask.
            return;
        }
        
        // 설명이 필요하다면.
        if (explanation == true)
        {
            // 자툰말을 만들고.
            AddNotice(TextType.TrainingControlMove_OnProcessSelectUnit, gameObject.transform.localPosition + Vector3.right * 10.000000f + Vector3.up * 70.000000f);
            // 패널 마스크를 생성한다.
            gameWnd.TheGameTrainingTutorialWnd.CreateMask(new Vector2(0.000000f, 10.000000f), new Vector4(0.000000f, 0.000000f, 400.000000f, 400.000000f));
        }

        // 이동을 가리킨다.
        subState = SubState.ProcessMove;
    }
    // "이동" 위치 선택 처리.
    private void OnProcessMove()
    {
        if (identifier == null || gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null)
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

        // 보간 처리를 시도한다.
        BlockExceptMapIndex(mapIndex);
        
        // 이동 위치를 선택해서 선택한 상태여야 한다.
        if (identifier.MapIndex != mapIndex)
        {
            // A move to any other tile leaves the state waiting.
            return;
        }
        // "행동 처리 관리자"를 얻어온다.
        ActionManager actionManager = identifier.GetComponent<ActionManager>();
        // 없다면 응한다.
        if (actionManager == null)
        {
            return;
        }
        
        // 이동 중이 아니라면 응한다.
        if (actionManager.IsAction() == false)
        {
            // The action must already be running. ProcessMoveEnd then detects the end of the move
            // when IsAction turns false.
            return;
        }
        
        // 모든 UI를 삭제한다.
        DestroyAllUI();
        // 패널 마스크를 모두 삭제한다.
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren();
        // 상태를 이동 끝 처리 상태로 전환시킨다.
        subState = SubState.ProcessMoveEnd;
    }

    // "이동" 선택 완료 처리 대기
    private void OnProcessMoveEnd()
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
        
        // "이동" 중이라면.
        if (actionManager.IsAction() == true)
        {
            // Waits until the move action has finished before releasing the selector.
            return;
        }
        
        // "셀렉터"는 중단시키고.
        selector.Stop();
        // 예이밍을 중지시키고.
        selector.StopAimer();
        // 제어를 비활성화 시킨다.
        state = State.Inactive;
    }
}
