using UnityEngine;

/// <summary>
/// Tutorial step for using a magic card. It points at the hand card, waits for the summon window to
/// show that card's type, and points at the summon button. It then waits for the marker at mapIndex
/// to become MarkMagicExplosion, hands input back to the selector and goes Inactive. Each handler
/// returns early until its condition holds, so at most one state advances per update.
/// </summary>
public class TrainingControlMagic : TrainingControl
{
    // 제어 단계.
    private enum SubState
    {
        /// <summary>
        /// Fallback state. A cancel detected in any later state returns here, and the card pointing
        /// is redone from scratch.
        /// </summary>
        ProcessPointCard,
        ProcessSelectCard,
        ProcessClickButtonFire,
        ProcessPrepareFire,
        ProcessFire,
        End,
    }

    /// <summary>
    /// Must match the child name under the summon window's UIPanel. If it does not match,
    /// ShowIndicatorButtonSummon returns without an indicator or effect, but OnProcessSelectCard
    /// still moves to ProcessClickButtonFire.
    /// </summary>
    private const string ButtonNameSummon = "ButtonSummon";

    private Identifier.Type unitType;
    private int mapIndex;
    private SubState subState;
    private Effect effect;
    private DrawCardWnd drawCardWnd;
    private EffectManager effectManager;

    // 초기화.
    public TrainingControlMagic() : base() { }
    /// <summary>
    /// An early return leaves drawCardWnd or effectManager null. With drawCardWnd null,
    /// OnProcessPointCard returns on every update and the step never advances. With effectManager
    /// null, the button indicator and effect are skipped.
    /// </summary>
    protected override void OnInit()
    {
        // 게임 윈도우가 없다면 처리하지 않는다.
        if (gameWnd == null)
        {
            return;
        }
        // "드로우 카드 윈도우"를 가져온다.
        drawCardWnd = gameWnd.TheHandCardWnd.FindChild(WndType.DrawCard) as DrawCardWnd;
        // 없다면 에러를 출력시키고 응한다.
        if (drawCardWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // "이펙트 메니저"를 가져온다.
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        // 없다면 에러를 출력시키고 응한다.
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    // 인수 설정.
    protected override void SetArguments()
    {
        // 초기화.
        mapIndex = -1;
        // 인수들을 설정한다.
        mapIndex = (int)GetArgument((int)Argument.Index);
        // For this control the Type slot must hold an Identifier.Type. The move and skill controls
        // read the same slot as an Identifier, so the caller has to store the matching kind per
        // control.
        unitType = (Identifier.Type)GetArgument((int)Argument.Type);
    }

    // 제어 시작.
    protected override void OnFire()
    {
        // 점령 처리를 시작한다.
        subState = SubState.ProcessPointCard;

    }
    // 제어.
    protected override void OnUpdate()
    {
        // 카드 점령 처리 상태인 경우.
        if (subState == SubState.ProcessPointCard)
        {
            OnProcessPointCard();
        }
        // 카드 선택 완료 처리 상태인 경우.
        else if (subState == SubState.ProcessSelectCard)
        {
            OnProcessSelectCard();
        }
        // 공격 버튼 누름 처리 상태인 경우.
        else if (subState == SubState.ProcessClickButtonFire)
        {
            OnProcessClickButtonFire();
        }
        // 공겨 준비 처리 상태인 경우.
        else if (subState == SubState.ProcessPrepareFire)
        {
            OnProcessPrepareFire();
        }
        // 공격 처리 상태인 경우.
        else if (subState == SubState.ProcessFire)
        {
            OnProcessFire();
        }
    }

    // 카드 점령 처리.
    private void OnProcessPointCard()
    {
        // Runs on every update while in ProcessPointCard. Input stays blocked and UI stays cleared
        // on each pass until the hand has settled and the draw window is waiting.
        if (gameWnd == null || gameWnd.TheHandCardWnd == null || drawCardWnd == null || selector == null)
        {
            return;
        }

        // 모든 입력을 차단한다.
        BlockAllClick();
        // 모든 UI를 삭제한다.
        DestroyAllUI();
        // 모든 카드의 재배치가 끝나지 않았다면.
        if (gameWnd.TheHandCardWnd.IsLastEnd() == false)
        {
            return;
        }

        // 원하는 카드가 아직 나오지 않았다면.
        if (drawCardWnd.IsWait() == false)
        {
            return;
        }
        // 카드를 점령해라고 한다.
        if (PointHandCard() == false)
        {
            // If the indicator could not be shown, the state does not change and the whole
            // sequence retries on the next update.
            return;
        }

        // 모든 카드를 점령 가능으로 전환한다.
        gameWnd.TheHandCardWnd.SetEnableCard(Identifier.Type.None, true);
        // 원하는 카드만 점령할 수 없도록 전환한다.
        gameWnd.TheHandCardWnd.SetEnableCard(unitType, false);
        // "셀렉터" 제어를 중지시키고.
        selector.Stop();
        // 어이밍을 중지시킨다.
        selector.StopAimer();
        
        // 카드 선택 완료를 기다린다.
        subState = SubState.ProcessSelectCard;
    }
    // 카드 선택 처리.
    private bool PointHandCard()
    {
        // 게임 윈도우가 없다면 응한다.
        if (gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null)
        {
            return false;
        }

        // "UI 인디케이터"를 출력해서.
        GameObject gameObject = ShowIndicator(Vector3.zero, false);
        // 없다면 응한다.
        if (gameObject == null)
        {
            return false;
        }
        // "UI 인디케이터" 위치를 설정한다.
        gameObject.transform.localPosition = new Vector3(-287.000000f, -220.000000f, 0.000000f);
        // 패널 마스크를 모두 삭제한다.
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren();
        // 배경 패널 마스크를 생성한다.
        gameWnd.TheGameTrainingTutorialWnd.CreateMask(new Vector2(-260.000000f, -270.000000f), new Vector4(0.000000f, 0.000000f, 400.000000f, 400.000000f));
        // 설명을 표시시킨다.
        AddNotice(TextType.TrainingControlMagic_PointHandCard, new Vector3(-260, -140, 0));
        // 종료.
        return true;
    }

    // 카드 선택 완료 처리.
    private void OnProcessSelectCard()
    {
        if (gameWnd == null || gameWnd.TheCardSummonWnd == null || gameWnd.TheGameTrainingTutorialWnd == null)
        {
            return;
        }

        // 만약 "카드 소환" 윈도우가 나타나지 않았다면 응한다.
        if (gameWnd.TheCardSummonWnd.IsShow() == false)
        {
            return;
        }
        // 선택한 카드가 원하는 카드가 아니라면 응한다.
        if (gameWnd.TheCardSummonWnd.GetSelectedCardType() != unitType)
        {
            // Picking any other card type leaves the state unchanged, so only the required card
            // lets the tutorial go on.
            return;
        }

        // 모든 UI를 삭제한다.
        DestroyAllUI();
        // 패널 마스크를 모두 삭제하고.
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren();
        // "인디케이터"를 "공격" 버튼을 가리키도록 나타낸다.
        ShowIndicatorButtonSummon();
        // "공격" 버튼 누름을 기다린다.
        subState = SubState.ProcessClickButtonFire;
    }
    // 공격 버튼 강조 시작하기.
    protected void ShowIndicatorButtonSummon()
    {
        if (gameWnd == null || gameWnd.TheCardSummonWnd == null || effectManager == null)
        {
            return;
        }

        // "패널"을 얻어온다.
        UIPanel panelSummon = gameWnd.TheCardSummonWnd.GetComponentInChildren<UIPanel>();
        // 없다면 응한다.
        if (panelSummon == null)
        {
            return;
        }
        // "패널" 아래에서 게임 오브젝트를 찾는다.
        Transform buttonSummon = panelSummon.transform.FindChild(ButtonNameSummon);
        // 없다면 응한다.
        if (buttonSummon == null)
        {
            return;
        }
        // 인디케이터를 공격 버튼 바로 위에 나타낸다.
        ShowIndicator(buttonSummon.position + Vector3.up * 0.300000f, false);

        // 이펙트가 있다면 응한다.
        if (effect != null)
        {
            // The indicator is placed before this check, so it reappears even when the effect from
            // an earlier pass is kept. Returning here also keeps the 1.19 scale from being applied
            // a second time.
            return;
        }
        // 공격 버튼의 이펙트 생성한다.
        effect = effectManager.Create(Effect.Type.UITrainingButton
            , buttonSummon
            , null
            , true, true);
        // 없다면 응한다.
        if (effect == null)
        {
            return;
        }
        // 이펙트의 크기를 1.19배 키운다.
        effect.transform.localScale *= 1.190000f;
    }
    // 공격 버튼 누름 처리.
    private void OnProcessClickButtonFire()
    {
        if (gameWnd == null || gameWnd.TheCardSummonWnd == null || gameWnd.TheGameTrainingTutorialWnd == null || mapManager == null)
        {
            return;
        }

        // "공격" 윈도우가 나타나 있다면 응한다.
        if (gameWnd.TheCardSummonWnd.IsShow() == true)
        {
            // Nothing happens while the summon window is open. Once it closes, CheckSelectCancel
            // decides whether this was a cancel, which restarts from ProcessPointCard, or the
            // button press.
            return;
        }
        // 카드 취소 처리가 진행됐다면.
        if (CheckSelectCancel(unitType) == true)
        {
            // 카드 점령 처리를 진행시킨다.
            subState = SubState.ProcessPointCard;
            // 종료.
            return;
        }
        // 모든 UI를 삭제한다.
        DestroyAllUI();
      
        // 이펙트가 있다면.
        if (effect != null)
        {
            // 이펙트를 삭제한다.
            effect.Alive = false;
        }
        
        // "아이디 식별자"를 얻어온다.
        Identifier identifier = mapManager.FindIdentifier(mapIndex);
        // 없다면 응한다.
        if (identifier == null)
        {
            // UI is already cleared and the effect marked dead at this point. A missing identifier
            // just repeats these steps on the next update.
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

        // 자툰말을 생성하고.
        gameObject = AddNotice(TextType.TrainingControlMagic_OnProcessClickButtonFire
            , gameObject.transform.localPosition + Vector3.left * 250.000000f);
        // 패널 마스크를 모두 삭제한다.
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren();
        // 중앙에 패널 마스크를 만든다.
        gameObject = gameWnd.TheGameTrainingTutorialWnd.CreateMask(Vector2.zero, new Vector4(0.000000f, 0.000000f, 400.000000f, 400.000000f));
        // 없다면 응한다.
        if (gameObject == null)
        {
            // The mask is created at the centre and then moved in world space onto the target
            // tile's UI position.
            return;
        }
        // 식별자 위치로 이동시킨다.
        gameObject.transform.position = ComputeUIPosition(identifier.transform.position);
        // 상태를 "공격 준비" 처리 상태로 전환한다.
        subState = SubState.ProcessPrepareFire;
    }

    // 공격 준비 처리.
    private void OnProcessPrepareFire()
    {
        if (mapManager == null || gameWnd == null || gameWnd.TheSelectedIndicatorWnd == null)
        {
            return;
        }

        // 카드 취소 처리가 진행됐다면.
        if (CheckSelectCancel(unitType) == true)
        {
            // 카드 점령 처리를 진행시킨다.
            subState = SubState.ProcessPointCard;
            // 종료.
            return;
        }

        // 보간 처리를 시도한다.
        BlockExceptMapIndex(mapIndex);

        // 마커 타입이 "마법 폭발"이 아니라면 처리하지 않는다.
        Identifier.Type markType = mapManager.TheMapMarker.GetMarkType(mapIndex);
        // Waits for as long as the marker at mapIndex is anything other than MarkMagicExplosion.
        // BlockExceptMapIndex above runs on every such pass, not only once.
        if (markType != Identifier.Type.MarkMagicExplosion)
        {
            // 종료.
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
        GameObject gameObject = ShowIndicator(position + Vector3.up * 0.200000f, true);
        // 없다면 응한다.
        if (gameObject == null)
        {
            return;
        }

        // 자툰말을 생성한다.
        AddNotice(TextType.TrainingControlMagic_OnProcessPrepareFire
            , gameObject.transform.localPosition + Vector3.left * 250.000000f);

        // 상태를 "공격 처리" 상태로 전환한다.
        subState = SubState.ProcessFire;
    }

    // 공격 처리.
    private void OnProcessFire()
    {
        if (gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null || selector == null)
        {
            return;
        }

        // 카드 취소 처리가 진행됐다면.
        if (IsSelectCancel() == true)
        {
            // 카드 점령 처리를 진행시킨다.
            subState = SubState.ProcessPointCard;
            // 종료.
            return;
        }

        // 마커 타입이 "마법"이라면.
        Identifier.Type markType = mapManager.TheMapMarker.GetMarkType(mapIndex);
        // The marker falling back to MarkMagic returns to ProcessClickButtonFire. Because the
        // summon window is already closed, that state rebuilds the indicator, notice and mask
        // straight away.
        if (markType == Identifier.Type.MarkMagic)
        {
            // 모든 UI를 삭제한다.
            DestroyAllUI();
            // 상태를 "공격" 버튼 누름 처리 상태로 전환시킨다.
            subState = SubState.ProcessClickButtonFire;
            // 종료.
            return;
        }

        // 보간 처리를 시도한다.
        BlockExceptMapIndex(mapIndex);
        // 대기 상태라면 처리하지 않는다.
        if (identifier.TheState == Identifier.State.Hand)
        {
            // This reads the identifier field, which IsSelectCancel has just refreshed to the
            // current unit. It is not the map identifier looked up in earlier states.
            return;
        }

        // 패널 마스크를 모두 삭제한다.
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren();
        // 모든 입력을 차단한다.
        BlockAllClick();
        // 모든 UI를 삭제한다.
        DestroyAllUI();
        // "셀렉터"를 동작시킨다.
        selector.Do();
        // 제어를 비활성화 시킨다.
        state = State.Inactive;
    }

    // 조종하는 유닛이 바뀌었는지 체크해서 선택 취소 처리를 한다.
    private bool IsSelectCancel()
    {
        if (selector == null || unitManager == null)
        {
            // A missing selector or unitManager counts as a cancel, so the tutorial returns to
            // ProcessPointCard.
            return true;
        }

        // 현재 유닛의 아이디를 얻어와서
        int unitid = selector.GetCurrentUnit();
        // 다시 "아이디 식별자"를 얻어온다.
        Identifier identifier = unitManager.Id.Find(unitid);
        // 만약 "아이디 식별자"가 없다면 취소 처리.
        if (identifier == null)
        {
            // The current unit's type must equal unitType. A different unit also stops aiming
            // before the cancel is reported.
            return true;
        }
        // 사용하려는 유닛이 다르다면 취소 처리.
        if (identifier.TheType != unitType)
        {
            // 어이밍을 중지하고.
            selector.StopAimer();
            // 취소 처리.
            return true;
        }
        // "아이디 식별자" 아이디를 갱신한다.
        this.identifier = identifier;
        // 선택 완료.
        return false;
    }
}
