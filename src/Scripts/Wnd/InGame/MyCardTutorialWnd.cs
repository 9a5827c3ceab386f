/*
 * Runs a scripted deck-editing tutorial laid over the deck list, deck edit and card list windows.
 * OnInit looks up those windows, the effect, stage and user managers and the drag-drop root.
 * OnShow resets the overlay and starts the first speech step. After that, each OnUpdate call
 * dispatches on the state field to one handler. The handler waits for a condition (speech
 * finished, a window hidden, an item under the drag root, a sort type, the deck full or not full);
 * when it holds, the handler rebuilds the overlay through the TutorialSetter and sets the next
 * state. panelDeckItem and depthBefore carry a raised panel depth across the drag steps, and the
 * sequence ends by advancing the tutorial stage and setting state to None.
 */
using UnityEngine;

public class MyCardTutorialWnd : Wnd
{
    /// <summary>
    /// Each value is cast to int and passed to GetPrefab, so a member's numeric value is the index
    /// used to pick a prefab; inserting a member shifts the index of every later one.
    /// </summary>
    private enum PrefabType
    {
        MoveIndicator = 0,
        Notice,
        Arrow,
        Mask,
        Sprite,
        Indicator,
        Button,
        Block,
    }

    /// <summary>
    /// Each value except None selects one handler in OnUpdate, and None matches no branch, so
    /// nothing runs per update before OnShow or after the last step. Handlers set the next value
    /// explicitly, and ProcessDragDrop is re-entered from both the exclude and include paths, so
    /// the declared order is not the only order taken.
    /// </summary>
    private enum State
    {
        None = 0,
        ProcessUpdaterEnd01,
        ProcessUpdaterEnd02,
        ProcessUpdaterEnd03,
        ProcessWaitTouch,
        ProcessUpdaterEnd04,
        ProcessUpdaterEnd05,
        ProcessDragDrop,
        ProcessExcludeCard,
        ProcessUpdaterEnd06,
        ProcessFilter,
        ProcessFilterSort,
        ProcessIncludeCard,
        ProcessUpdaterEnd07,
        ProcessDeckEditComplete,
    }

    private const string SpriteNameSelectedDeck = "TrainingSelectedDeck";
    private const string SpriteNameDeckEdit     = "TrainingDeckEdit";
    private const string ButtonNameSpeech       = "ButtonSpeech";
    private const string ButtonNameEnd          = "ButtonEnd";
    private const string ButtonNameContinue     = "ButtonContinue";
    private const string ButtonNameOk           = "ButtonOK";
    private const string GameObjectNameBack     = "ButtonBack";
    private const string GameObjectNamePanelSpeech = "PanelSpeech";
    private const string GameObjectNamePanelBack = "PanelBack";
    private const string GameObjectNamePanelMask = "PanelMask";
    private const string GameObjectNamePanel    = "Panel";
    private const string GameObjectNameQuestNPC = "QuestNPC";
    private const string GameObjectNamePanelNPC = "PanelNPC";
    private const string GameObjectNameFilter   = "ButtonFilter";
    /// <summary>
    /// Slash-separated child paths resolved with Transform.FindChild relative to cardListWnd,
    /// deckEditWnd and parentWnd respectively.
    /// </summary>
    private const string GameObjectNameInclude  = "Items/Form01";
    private const string GameObjectNameExclude  = "Container/PanelCards/Grid";
    private const string GameObjectNameRecent   = "Panel/Grid/ButtonRecent";

    /// <summary>
    /// Current step of the tutorial; OnUpdate reads it, and only the handlers and OnShow write it.
    /// </summary>
    private State state = State.None;
    private UIPanel panel                       = null;
    private UIPanel panelSpeech                 = null;
    private UIPanel panelBack                   = null;
    private UIPanel panelMask                   = null;
    private UIPanel panelNPC                    = null;
    private Effect  effectNPC                   = null;
    private EffectManager effectManager         = null;
    /// <summary>
    /// Builds every overlay object; anything it creates under panel or panelMask is removed by
    /// DestroyPanelChildren.
    /// </summary>
    private TutorialSetter setter               = new TutorialSetter();
    private LobbyTrainingLabelUpdater updater   = null;
    private DeckListWnd deckListWnd             = null;
    private DeckEditWnd deckEditWnd             = null;
    private CardListWnd cardListWnd             = null;
    private TutorialStageManager tutorialStageManager = null;
    private UserManager userManager             = null;
    private UIDragDropRoot dragDropRoot         = null;
    /// <summary>
    /// Block object of the current drag phase, kept so the drag handlers can hide it on a drop and
    /// show it again when the drop has to be retried.
    /// </summary>
    private GameObject gameObjectBlock          = null;
    /// <summary>
    /// Depth panelDeckItem had before being raised to panel.depth; written back when a drop is
    /// detected.
    /// </summary>
    private int  depthBefore                    = 0;
    /// <summary>
    /// First the deck-edit grid item found at local position zero, later replaced by the card list
    /// item, whichever is currently lifted above the overlay.
    /// </summary>
    private UIPanel panelDeckItem               = null;
    /// <summary>
    /// Card list button disabled while a card is being added and enabled again once the deck is
    /// full.
    /// </summary>
    private UIButton buttonItem                 = null;

    public MyCardTutorialWnd()
    {
    }

    public override void SetType()
    {
        this.wndType = WndType.MyCardTutorial;
    }

    protected override void OnInit()
    {
        // The panels are found by name under this window's own transform.
        panelBack   = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelBack, transform);
        panelMask   = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelMask, transform);
        panel       = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanel, transform);
        panelSpeech = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelSpeech, transform);
        panelNPC    = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelNPC, transform);

        // Each lookup below logs and returns on failure, leaving later fields null; OnShow then
        // finds effectManager or a panel null and does nothing.
        updater = panelSpeech.GetComponentInChildren<LobbyTrainingLabelUpdater>();
        if (null == updater)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        updater.Init();

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (null == effectManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        tutorialStageManager = MonoSingleton<UtilManager>.Instance.FindComponent<TutorialStageManager>("TutorialStageManager");
        if (null == tutorialStageManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (null == topWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        deckListWnd = topWnd.Find(WndType.DeckList) as DeckListWnd;
        if (null == deckListWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        deckEditWnd = topWnd.Find(WndType.DeckEdit) as DeckEditWnd;
        if (null == deckEditWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        cardListWnd = topWnd.Find(WndType.CardList) as CardListWnd;
        if (null == cardListWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (null == userManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        // Searched under parentWnd rather than this window; the drag handlers poll its child count
        // to see whether an item is being dropped.
        dragDropRoot = parentWnd.GetComponentInChildren<UIDragDropRoot>();
        if (null == dragDropRoot)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }

        // Reached only when every lookup above succeeded.
        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        // Guards against a base-class call made before OnInit found the updater.
        if (null == updater)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        updater.SetNPCName(TextType.GameTrainingLabelUpdater_InitUILabelSetter01);
    }

    /// <summary>
    /// Restarts the tutorial from its first step each time the window is shown, whatever state it
    /// was left in.
    /// </summary>
    protected override void OnShow()
    {
        // Returns without touching state if OnInit failed part way, so nothing is shown or polled.
        if (null == parentWnd || null == effectManager || null == panelSpeech || null == panelBack || null == panelNPC || null == panelMask)
        {
            return;
        }

        // The effect is destroyed before being created because CreateEffect skips creation while
        // effectNPC is set; without DestroyEffect the old effect would be reused.
        DestroyPanelChildren();
        DestroyEffect();
        CreateEffect();
        SetActiveEffect(true);
        panelSpeech.gameObject.SetActive(true);
        panelBack.gameObject.SetActive(true);
        panelMask.gameObject.SetActive(true);

        // The speech starts and the first handler is armed in the same call, so the next OnUpdate
        // waits for MyCard01 to finish.
        updater.Do(LobbyTrainingLabelUpdater.Step.MyCard01);
        state = State.ProcessUpdaterEnd01;

        return;
    }

    private void DestroyPanelChildren()
    {
        if (null == panel || null == panelMask)
        {
            return;
        }

        // Removes every overlay object created under the two panels, so each step can build its
        // own indicators, notices and blocks without leftovers.
        NGUITools.DestroyChildren(panel.transform);
        NGUITools.DestroyChildren(panelMask.transform);
    }

    private void DestroyEffect()
    {
        if (null == effectNPC)
        {
            return;
        }

        // Marks the effect dead and drops the reference, so the next CreateEffect makes a fresh
        // one.
        effectNPC.Alive = false;
        effectNPC = null;
    }

    private void CreateEffect()
    {
        if (null == effectManager)
        {
            return;
        }

        // Keeps at most one NPC effect alive; a call while one exists does nothing.
        if (null != effectNPC)
        {
            return;
        }

        // The effect is parented under panelNPC, so hiding that panel also hides the effect.
        effectNPC = effectManager.Create(Effect.Type.UIQuestNPC, panelNPC.transform, null, true, true);
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        // Only the speech button is handled; any other button name falls through. A click plays
        // the click sound and advances the text, and the IsEnd checks in the handlers then see the
        // finished speech.
        if (buttonName.Equals(ButtonNameSpeech))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

            if (null == updater)
            {
                return;
            }

            if (false == updater.IsEnd())
            {
                updater.SetNext();
            }
        }

        return;
    }

    private void SetActiveEffect(bool active)
    {
        // Does nothing when no effect exists, so callers may use it after DestroyEffect.
        if (null == effectNPC)
        {
            return;
        }

        effectNPC.gameObject.SetActive(active);

        return;
    }

    protected override void OnUpdate()
    {
        // Exactly one handler runs per call, and a handler sets the state for the next call, so at
        // most one step advances per update.
        if (state == State.ProcessUpdaterEnd01)
        {
            OnProcessUpdaterEnd01();
        }
        else if (state == State.ProcessUpdaterEnd02)
        {
            OnProcessUpdaterEnd02();
        }
        else if (state == State.ProcessUpdaterEnd03)
        {
            OnProcessUpdaterEnd03();
        }
        else if (state == State.ProcessWaitTouch)
        {
            OnProcessWaitTouch();
        }
        else if (state == State.ProcessUpdaterEnd04)
        {
            OnProcessUpdaterEnd04();
        }
        else if (state == State.ProcessUpdaterEnd05)
        {
            OnProcessUpdaterEnd05();
        }
        else if (state == State.ProcessDragDrop)
        {
            OnProcessDragDrop();
        }
        else if (state == State.ProcessExcludeCard)
        {
            OnProcessExcludeCard();
        }
        else if (state == State.ProcessUpdaterEnd06)
        {
            OnProcessUpdaterEnd06();
        }
        else if (state == State.ProcessFilter)
        {
            OnProcessFilter();
        }
        else if (state == State.ProcessFilterSort)
        {
            OnProcessFilterSort();
        }
        else if (state == State.ProcessIncludeCard)
        {
            OnProcessIncludeCard();
        }
        else if (state == State.ProcessUpdaterEnd07)
        {
            OnProcessUpdaterEnd07();
        }
        else if (state == State.ProcessDeckEditComplete)
        {
            OnProcessDeckEditComplete();
        }

        return;
    }

    private void OnProcessUpdaterEnd01()
    {
        if (null == updater || null == panel)
        {
            return;
        }

        // Polls until the MyCard01 speech is finished, either by its own progress or by
        // speech-button clicks.
        if (false == updater.IsEnd())
        {
            return;
        }

        updater.Do(LobbyTrainingLabelUpdater.Step.MyCard02);
        // The selected-deck sprite is shown alongside the MyCard02 speech and removed when that
        // speech ends.
        setter.CreateSprite(panel.gameObject, GetPrefab((int)PrefabType.Sprite), new Vector2(100f, 50f), SpriteNameSelectedDeck, new Vector2(1.5f, 1.5f));
        state = State.ProcessUpdaterEnd02;

        return;
    }

    /// <summary>
    /// Reaches the same MyCard02 step as OnProcessUpdaterEnd01 from any point: it restores the NPC
    /// effect and the speech and back panels, clears the overlay and shows the selected-deck
    /// sprite.
    /// </summary>
    private void OnActionStartExplanation()
    {
        if (null == panelSpeech || null == panelBack || null == panel)
        {
            return;
        }

        SetActiveEffect(true);
        DestroyPanelChildren();
        panelBack.gameObject.SetActive(true);
        panelSpeech.gameObject.SetActive(true);
        updater.Do(LobbyTrainingLabelUpdater.Step.MyCard02);
        setter.CreateSprite(panel.gameObject, GetPrefab((int)PrefabType.Sprite), new Vector2(100f, 50f), SpriteNameSelectedDeck, new Vector2(1.5f, 1.5f));
        state = State.ProcessUpdaterEnd02;

        return;
    }

    private void OnProcessUpdaterEnd02()
    {
        if (null == updater)
        {
            return;
        }

        if (false == updater.IsEnd())
        {
            return;
        }

        // Clears the sprite from the previous step before MyCard03 starts.
        DestroyPanelChildren();
        updater.Do(LobbyTrainingLabelUpdater.Step.MyCard03);
        state = State.ProcessUpdaterEnd03;

        return;
    }

    private void OnProcessUpdaterEnd03()
    {
        if (null == panel || null == panelMask || null == panelBack || null == panelSpeech || null == deckListWnd)
        {
            return;
        }

        if (false == updater.IsEnd())
        {
            return;
        }

        // 디컬렉션 표시
        SetActiveEffect(false);
        // The speech and back panels are hidden so the mask, indicator and notice point the player
        // at the selected deck.
        panelBack.gameObject.SetActive(false);
        panelSpeech.gameObject.SetActive(false);
        setter.CreateMask(panelMask.gameObject, GetPrefab((int)PrefabType.Mask), new Vector2(500f, 90f), new Vector4(0f, 0f, 700f, 300f), 0.7f);
        setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(370f, 110f), new Vector3(0f, 180f, -90f));
        setter.CreateNotice(panel.gameObject, GetPrefab((int)PrefabType.Notice), new Vector2(105f, 110f), TextType.MyCardTutorialWnd_OnProcessUpdaterEnd03, true);
        setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);

        // If no deck item is selected or it has no ButtonClicker, state stays unchanged; the next
        // update, with the speech still ended, builds the same overlay again.
        DeckItem deckItem = deckListWnd.GetSelectedDeckItem();
        if (null == deckItem)
        {
            return;
        }

        ButtonClicker buttonClicker = deckItem.GetComponent<ButtonClicker>();
        if (null == buttonClicker)
        {
            return;
        }

        // The tutorial's own button is built from the selected deck item's ButtonClicker and
        // deckListWnd, so the touch reaches the deck list.
        setter.CreateButton(buttonClicker, deckListWnd, panel.gameObject, GetPrefab((int)PrefabType.Button));
        state = State.ProcessWaitTouch;

        return;
    }

    private void OnProcessWaitTouch()
    {
        if (null == deckListWnd || null == panelSpeech || null == panelBack)
        {
            return;
        }

        // Waits until deckListWnd is no longer shown, which follows the tap on the selected deck.
        if (true == deckListWnd.IsShow())
        {
            return;
        }

        // CreateEffect only creates if none exists, so this restores the NPC effect without
        // duplicating it.
        CreateEffect();
        SetActiveEffect(true);
        DestroyPanelChildren();
        panelSpeech.gameObject.SetActive(true);
        panelBack.gameObject.SetActive(true);

        // 데크 편집 선택
        updater.Do(LobbyTrainingLabelUpdater.Step.MyCard04);
        setter.CreateSprite(panel.gameObject, GetPrefab((int)PrefabType.Sprite), new Vector2(100f, 50f), SpriteNameDeckEdit, new Vector2(1.5f, 1.5f));
        state = State.ProcessUpdaterEnd04;

        return;
    }

    private void OnProcessUpdaterEnd04()
    {
        // Advances only once the MyCard04 speech is finished; the sprite is then cleared and
        // MyCard05 starts.
        if (false == updater.IsEnd())
        {
            return;
        }

        DestroyPanelChildren();
        updater.Do(LobbyTrainingLabelUpdater.Step.MyCard05);
        state = State.ProcessUpdaterEnd05;

        return;
    }

    private void OnProcessUpdaterEnd05()
    {
        // Waits for MyCard05 to end, then switches from speech to a move indicator for removing a
        // card from the deck.
        if (null == updater || null == panel || null == panelSpeech || null == panelBack)
        {
            return;
        }

        if (false == updater.IsEnd())
        {
            return;
        }

        // 드래그 드롭 처리
        SetActiveEffect(false);
        DestroyPanelChildren();
        panelSpeech.gameObject.SetActive(false);
        panelBack.gameObject.SetActive(false);

        // 기존 덱에 있는 카드를 삭제해주세요.
        setter.CreateMoveIndicator(panel.gameObject, GetPrefab((int)PrefabType.MoveIndicator), new Vector2(425f, 130f), Vector2.zero);
        setter.CreateNotice(panel.gameObject, GetPrefab((int)PrefabType.Notice), new Vector2(170f, 130f), TextType.MyCardTutorialWnd_OnProcessUpdaterEnd05, true);
        // The block is stored so OnProcessDragDrop can hide it once a drop happens.
        gameObjectBlock = setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);

        // 패널에서 공개 범위에 위치하는 패널을 예외 처리를 위해서 레이를 최상위로 올린다.
        Transform transformExclude = deckEditWnd.transform.FindChild(GameObjectNameExclude);
        // If the grid path is missing, state stays unchanged and this step runs again on the next
        // update, recreating the overlay.
        if (null == transformExclude)
        {
            return;
        }

        // Takes the first grid child whose local position is exactly zero and lifts its panel to
        // panel.depth, saving the old depth. If no child is at zero, state still moves on, and
        // OnProcessDragDrop waits at its null check for as long as panelDeckItem is null.
        foreach (Transform transformItem in transformExclude)
        {
            if (Vector3.zero != transformItem.transform.localPosition)
            {
                continue;
            }

            panelDeckItem = transformItem.GetComponent<UIPanel>();
            if (null == panelDeckItem)
            {
                return;
            }

            depthBefore = panelDeckItem.depth;
            panelDeckItem.depth = panel.depth;
            break;
        }

        state = State.ProcessDragDrop;

        return;
    }

    /// <summary>
    /// Shared by the removal and addition phases. It waits for an item to appear under
    /// dragDropRoot, then hides the block, restores the lifted panel's depth, and picks the next
    /// phase from whether the deck is full at that moment.
    /// </summary>
    private void OnProcessDragDrop()
    {
        if (null == dragDropRoot || null == gameObjectBlock || null == panelDeckItem || null == deckEditWnd)
        {
            return;
        }

        // 드롭된 객체가 있는지
        if (0 == dragDropRoot.transform.childCount)
        {
            return;
        }

        gameObjectBlock.gameObject.SetActive(false);
        panelDeckItem.depth = depthBefore;

        // 덱이 최대면 카드 삭제 과정 진행
        if (true == deckEditWnd.IsMax())
        {
            // Full deck: the player is expected to remove a card, and the exclude step waits for
            // the count to drop.
            state = State.ProcessExcludeCard;
        }
        // 덱이 최대가 아니면 카드 추가 과정 진행
        else
        {
            state = State.ProcessIncludeCard;
        }

        return;
    }

    /// <summary>
    /// While the deck stays full, it either waits while the drag is still in progress, or, once the
    /// drag root is empty again, restores the block and raised depth and returns to the drag step.
    /// When the deck is no longer full, it brings back the NPC and starts MyCard06.
    /// </summary>
    private void OnProcessExcludeCard()
    {
        if (null == deckEditWnd || null == panelBack || null == panelSpeech || null == panelDeckItem || null == panel || null == gameObjectBlock || null == dragDropRoot)
        {
            return;
        }

        // 덱 수가 최대이면 다시 드래그 드롭 처리
        if (true == deckEditWnd.IsMax())
        {
            if (0 == dragDropRoot.transform.childCount)
            {
                gameObjectBlock.gameObject.SetActive(true);
                panelDeckItem.depth = panel.depth;
                state = State.ProcessDragDrop;
            }
            return;
        }

        SetActiveEffect(true);
        DestroyPanelChildren();
        panelSpeech.gameObject.SetActive(true);
        panelBack.gameObject.SetActive(true);

        // Reached only after a card has left the full deck.
        updater.Do(LobbyTrainingLabelUpdater.Step.MyCard06);
        state = State.ProcessUpdaterEnd06;

        return;
    }

    private void OnProcessUpdaterEnd06()
    {
        if (null == updater || null == panel || null == panelSpeech || null == panelBack)
        {
            return;
        }

        if (false == updater.IsEnd())
        {
            return;
        }

        // 필터 버튼을 가르킨다
        SetActiveEffect(false);
        // The speech is hidden and the indicator and notice point at the filter button, which is
        // wrapped by the tutorial's own button.
        panelSpeech.gameObject.SetActive(false);
        panelBack.gameObject.SetActive(false);

        setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(105f, 230f), new Vector3(0f, 180f, -90f));
        setter.CreateNotice(panel.gameObject, GetPrefab((int)PrefabType.Notice), new Vector2(-150f, 220f), TextType.MyCardTutorialWnd_OnProcessUpdaterEnd06, true);
        setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);

        // 버튼 생성
        Transform transformFilter = parentWnd.transform.FindChild(GameObjectNameFilter);
        // A missing filter button or ButtonClicker leaves state unchanged, so the overlay is
        // rebuilt on every update until it is found.
        if (null == transformFilter)
        {
            return;
        }

        ButtonClicker buttonClicker = transformFilter.GetComponent<ButtonClicker>();
        if (null == buttonClicker)
        {
            return;
        }

        setter.CreateButton(buttonClicker, parentWnd, panel.gameObject, GetPrefab((int)PrefabType.Button));
        state = State.ProcessFilter;

        return;
    }

    /// <summary>
    /// Waits until parentWnd's child named Panel is active in the hierarchy, which the filter
    /// button press is expected to cause, then points at the recent-sort button.
    /// </summary>
    private void OnProcessFilter()
    {
        if (null == panel)
        {
            return;
        }

        // 필터 패널이 표시되어 있는지 여부
        Transform transformFilter = parentWnd.transform.FindChild(GameObjectNamePanel);
        if (null == transformFilter)
        {
            return;
        }

        if (false == transformFilter.gameObject.activeInHierarchy)
        {
            return;
        }

        // 화살표 인디케이터
        DestroyPanelChildren();
        setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(215f, 230f), new Vector3(0f, 180f, -90f));
        setter.CreateNotice(panel.gameObject, GetPrefab((int)PrefabType.Notice), new Vector2(-45f, 220f), TextType.MyCardTutorialWnd_OnProcessFilter, true);
        setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);

        // 최신 순으로 정렬 버튼 처리
        Transform transformRecent = parentWnd.transform.FindChild(GameObjectNameRecent);
        if (null == transformRecent)
        {
            return;
        }

        ButtonClicker buttonClicker = transformRecent.GetComponent<ButtonClicker>();
        if (null == buttonClicker)
        {
            return;
        }

        setter.CreateButton(buttonClicker, parentWnd, panel.gameObject, GetPrefab((int)PrefabType.Button));
        state = State.ProcessFilterSort;

        return;
    }

    /// <summary>
    /// Waits until the card list sort type is Recent, then sets up dragging a card from the card
    /// list's first item into the deck.
    /// </summary>
    private void OnProcessFilterSort()
    {
        if (null == panel || null == cardListWnd)
        {
            return;
        }

        // 최신순으로 정렬 안한 상태면 리턴
        if (CardListWnd.SortType.Recent != cardListWnd.TheSortType)
        {
            return;
        }

        DestroyPanelChildren();
        // The block is stored again so the shared drag step can hide and restore it for this
        // second drag.
        setter.CreateMoveIndicator(panel.gameObject, GetPrefab((int)PrefabType.MoveIndicator), new Vector2(-460f, 130f), new Vector2(490f, 0f));
        setter.CreateNotice(panel.gameObject, GetPrefab((int)PrefabType.Notice), new Vector2(-210f, 130f), TextType.MyCardTutorialWnd_OnProcessFilterSort, true);
        gameObjectBlock = setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);

        // 해당 카드의 드래그 드롭 처리
        Transform transformInclude = cardListWnd.transform.FindChild(GameObjectNameInclude);
        if (null == transformInclude)
        {
            return;
        }

        panelDeckItem = transformInclude.GetComponent<UIPanel>();
        if (null == panelDeckItem)
        {
            return;
        }

        // 패널에서 공개 범위에 위치하는 패널을 예외 처리를 위해서 레이를 최상위로 올린다.
        depthBefore = panelDeckItem.depth;
        panelDeckItem.depth = panel.depth;

        // 카드 하나를 담으면 더이상 리스트가 업데이트 되지 않아서 버튼의 기능을 중지처리
        buttonItem = transformInclude.GetComponentInChildren<UIButton>();
        if (null == buttonItem)
        {
            return;
        }

        // Back to the shared drag step. With the deck no longer full after the earlier removal, a
        // drop there normally leads to ProcessIncludeCard.
        buttonItem.enabled = false;
        state = State.ProcessDragDrop;

        return;
    }

    /// <summary>
    /// Mirrors OnProcessExcludeCard with the condition inverted. Until the deck is full, it waits
    /// or re-arms the drag when the root is empty. Once the deck is full, it re-enables the card
    /// list button, restores the NPC and speech, and starts MyCard07.
    /// </summary>
    private void OnProcessIncludeCard()
    {
        if (null == deckEditWnd || null == panelBack || null == panelSpeech || null == panelDeckItem || null == panel || null == gameObjectBlock || null == dragDropRoot || null == buttonItem)
        {
            return;
        }

        // 덱 수가 최대가 아니면 다시 드래그 드롭 처리
        if (false == deckEditWnd.IsMax())
        {
            if (0 == dragDropRoot.transform.childCount)
            {
                gameObjectBlock.gameObject.SetActive(true);
                panelDeckItem.depth = panel.depth;
                state = State.ProcessDragDrop;
            }
            return;
        }

        // Undoes the disable from OnProcessFilterSort so the card list item works normally after
        // the addition.
        buttonItem.enabled = true;
        DestroyPanelChildren();
        CreateEffect();
        SetActiveEffect(true);
        panelBack.gameObject.SetActive(true);
        panelSpeech.gameObject.SetActive(true);

        updater.Do(LobbyTrainingLabelUpdater.Step.MyCard07);
        state = State.ProcessUpdaterEnd07;

        return;
    }

    /// <summary>
    /// After MyCard07 ends, it removes the NPC effect and hides the NPC panel, then points at the
    /// deck edit window's OK button through the tutorial's own button.
    /// </summary>
    private void OnProcessUpdaterEnd07()
    {
        if (null == updater || null == panel || null == panelSpeech || null == panelBack || null == panelNPC || null == deckEditWnd)
        {
            return;
        }

        if (false == updater.IsEnd())
        {
            return;
        }

        DestroyEffect();
        SetActiveEffect(false);
        panelBack.gameObject.SetActive(false);
        panelSpeech.gameObject.SetActive(false);
        panelNPC.gameObject.SetActive(false);
        setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(570f, -265f), Vector2.zero);
        setter.CreateNotice(panel.gameObject, GetPrefab((int)PrefabType.Notice), new Vector2(320f, -245f), TextType.MyCardTutorialWnd_OnProcessFilter, true);
        setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);

        // 버튼 생성
        Transform transformOk = deckEditWnd.transform.FindChild(ButtonNameOk);
        if (null == transformOk)
        {
            return;
        }

        ButtonClicker buttonClicker = transformOk.GetComponent<ButtonClicker>();
        if (null == buttonClicker)
        {
            return;
        }

        setter.CreateButton(buttonClicker, deckEditWnd, panel.gameObject, GetPrefab((int)PrefabType.Button));
        state = State.ProcessDeckEditComplete;

        return;
    }

    /// <summary>
    /// Waits for the deck edit window to close after OK. It advances the tutorial stage only while
    /// the player's stage is still MyCard; otherwise it returns with state unchanged and keeps
    /// polling.
    /// </summary>
    private void OnProcessDeckEditComplete()
    {
        if (null == deckEditWnd || null == userManager || null == tutorialStageManager || null == panelMask || null == panel)
        {
            return;
        }

        if (true == deckEditWnd.IsShow())
        {
            return;

        }

        if (userManager.Player.GetTutorialStage(userManager.MyAccount) != TutorialStage.TutorialStageType.MyCard)
        {
            return;
        }

        // The stage is advanced before the final overlay is built, so a missing back button below
        // leaves the stage advanced but state unchanged.
        tutorialStageManager.UpdateNextStage();

        DestroyPanelChildren();
        setter.CreateMask(panelMask.gameObject, GetPrefab((int)PrefabType.Mask), new Vector2(-515f, 326f), new Vector4(0f, 0f, 400f, 120f), 0.7f);
        setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);
        setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(-370f, 315f), new Vector3(0f, 0f, -90f));
        setter.CreateNotice(panel.gameObject, GetPrefab((int)PrefabType.Notice), new Vector2(-110f, 315f), TextType.QuestTutorialWnd_OnProcessUpdaterEnd02, true);
        // The last overlay masks and points at the back button found under parentWnd, wrapped by
        // the tutorial's own button.
        ButtonClicker buttonClicker = MonoSingleton<UtilManager>.Instance.GetChild<ButtonClicker>(GameObjectNameBack, parentWnd.transform);
        if (null == buttonClicker)
        {
            return;
        }

        setter.CreateButton(buttonClicker, parentWnd, panel.gameObject, GetPrefab((int)PrefabType.Button));
        // None stops all per-update processing; the final overlay stays until the next OnShow
        // clears the panels.
        state = State.None;
    }
}
