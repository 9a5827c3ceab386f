/*
 * Shows card details after a long press on the board. OnUpdate runs a three-state machine: it
 * waits for touch 0, requires the touch to stay within MaxRange for Length seconds, then raycasts
 * to find the pressed unit or item. The found Identifier becomes a fresh leader, item or unit card
 * under PanelCard, stripped of its input components, and is shown with the skill range widget and
 * the Buff child window. The card moves aside when buffs are listed. The close button and OnShow
 * hide the panel and the Buff window again.
 */
using UnityEngine;

public class CardInfoWnd : Wnd
{
    private enum Prefab
    {
        CardItem = 0,
        GameLeaderItem,
    }

    /// <summary>
    /// ProcessStart waits for a press, ProcessPressing times the hold, and ActionShowCardInfo does
    /// the raycast; every path leads back to ProcessStart.
    /// </summary>
    private enum State
    {
        ProcessStart = 0,
        ProcessPressing,
        ActionShowCardInfo,
    }

    // 리더 카드는 아이디 0, 손패 카드는 수량 1로 읽는다.
    private enum CardStatus
    {
        LeaderCardIndex = 0,
        HandCardIndex = 1,
    }

    private const string ButtonNameClose = "ButtonClose";
    private const string GameObjectNameRange = "Range";
    private const string SpriteNameTier = "SpriteTier";
    private const string SpriteNameRank = "SpriteRank";

    /// <summary>
    /// MaxRange is the press drift tolerance and also the downward card offset in ShowPanel; Length
    /// is the hold time in seconds.
    /// </summary>
    private const float MaxRange = 20.0f;
    private const float Length = 0.5f;
    private const int InputRayLayerMask = 1057;

    /// <summary>
    /// Time.time at which the current press began.
    /// </summary>
    private float lapse = 0.0f;
    private State state = State.ProcessStart;
    private Vector2 pressPosition = new Vector2(0.0f, 0.0f);
    private RankUISetter rankUISetter = new RankUISetter();
    private Camera uiCamera;
    private Selector selector;
    private Transform panel;
    private UnitManager unitManager;
    private UserManager userManager;
    private ItemManager itemManager;
    private EffectManager effectManager;
    private GameSkillRange gameSkillRange;

    // Wnd virtual 메소드
    public override void SetType()
    {
        this.wndType = WndType.CardInfo;
    }

    /// <summary>
    /// Each lookup stops initialisation at its first failure, leaving later fields null.
    /// gameSkillRange is searched under panel, so panel must be found first.
    /// </summary>
    protected override void OnInit()
    {
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>();

        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        panel = transform.FindChild("PanelCard");

        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        uiCamera = NGUITools.FindCameraForLayer((int)Layer.UI);

        if (uiCamera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        selector = MonoSingleton<UtilManager>.Instance.FindComponent<Selector>("Selector");

        if (selector == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");

        if (itemManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");

        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        gameSkillRange = MonoSingleton<UtilManager>.Instance.GetChild<GameSkillRange>(GameObjectNameRange, panel.transform);

        if (gameSkillRange == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        gameSkillRange.Init();
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");

        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        rankUISetter.Init();

        InitUILabelSetter();
    }

    // Wnd virtual 메소드
    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("PanelCard/Range/Skill/LabelRangeBack", TextType.BookWnd_InitUILabelSetter05);
        uiLabelSetter.AddLabelPathAndTextType("PanelCard/Range/SkillExplosion/LabelSkillExplosionBack", TextType.BookWnd_InitUILabelSetter06);
        uiLabelSetter.SetUILabelText();
    }

    // Wnd virtual 메소드
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (buttonName.Equals(ButtonNameClose))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardOutCard);
            CloseInfo();
        }
    }

    private void CloseInfo()
    {
        panel.gameObject.SetActive(false);
        HideChild(WndType.Buff);
    }

    protected override void OnUpdate()
    {
        if (state == State.ProcessStart)
        {
            OnProcessStart();
        }
        else if (state == State.ProcessPressing)
        {
            OnProcessPressing();
        }
        else if (state == State.ActionShowCardInfo)
        {
            OnActionShowCardInfo();
        }
    }

    /// <summary>
    /// Records where and when touch 0 went down, which starts the hold timer.
    /// </summary>
    private void OnProcessStart()
    {
        if (MonoSingleton<InputManager>.Instance.DownByArray(0) == false)
        {
            return;
        }

        pressPosition.x = MonoSingleton<InputManager>.Instance.Position(0).x;
        pressPosition.y = MonoSingleton<InputManager>.Instance.Position(0).y;
        lapse = Time.time;
        state = State.ProcessPressing;
    }

    /// <summary>
    /// Cancels when the touch is gone, released or moved past MaxRange. Otherwise it switches
    /// states once Length has passed: a press at 10.0 fires on the first frame at or after 10.5.
    /// </summary>
    private void OnProcessPressing()
    {
        if (MonoSingleton<InputManager>.Instance.IsExist(0) == false)
        {
            state = State.ProcessStart;
            return;
        }

        if (MonoSingleton<InputManager>.Instance.Up(0) ||
            MonoSingleton<InputManager>.Instance.IsStationary(0, pressPosition, MaxRange) == false)
        {
            state = State.ProcessStart;
            return;
        }

        if (Time.time - lapse < Length)
        {
            return;
        }

        state = State.ActionShowCardInfo;
    }

    /// <summary>
    /// A hit on the UI layer through the UI camera means the press landed on the interface, so no
    /// card is shown; only otherwise is the main camera ray used.
    /// </summary>
    private void OnActionShowCardInfo()
    {
        //  핸드 카드 클릭
        GameObject theGameObject = selector.GetGameObjectByInputRay(MonoSingleton<InputManager>.Instance.PositionByArray(0), uiCamera, InputRayLayerMask);

        if (theGameObject && theGameObject.layer == (int)Layer.UI)
        {
            state = State.ProcessStart;
            return;
        }

        theGameObject = selector.GetGameObjectByInputRay(MonoSingleton<InputManager>.Instance.PositionByArray(0), Camera.main, InputRayLayerMask);

        if (theGameObject == null)
        {
            state = State.ProcessStart;
            return;
        }

        //  슬롯/item 클릭
        Identifier tappedIdentifier = theGameObject.GetComponent<Identifier>();

        if (tappedIdentifier == null)
        {
            state = State.ProcessStart;
            return;
        }

        // The tapped object's map index is used to find the unit at that cell; if there is none, a
        // visible item at that index is used.
        Identifier identifierItem = unitManager.MapIndex.Find(tappedIdentifier.MapIndex);

        if (identifierItem == null)
        {
            identifierItem = FindvisibleItem(tappedIdentifier.MapIndex);
        }

        if (IsCanShowCard(identifierItem) == false)
        {
            state = State.ProcessStart;
            return;
        }

        ShowCardInfo(identifierItem);
        gameSkillRange.ActiveRange(identifierItem.TheType);
        state = State.ProcessStart;
    }

    /// <summary>
    /// Returns null when no item is at the index or the item reports IsHideUI, so hidden items
    /// never get a card.
    /// </summary>
    private Identifier FindvisibleItem(int mapIndex)
    {
        if (itemManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return null;
        }

        Identifier identifier = itemManager.FindIdentifier(mapIndex);

        if (identifier == null)
        {
            return null;
        }

        Item item = identifier.GetComponent<Item>();

        if (item == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return null;
        }

        if (item.IsHideUI() == true)
        {
            return null;
        }

        return identifier;
    }

    /// <summary>
    /// Own-team identifiers always show; any other identifier is refused if one of its buffs
    /// reports IsHideUI.
    /// </summary>
    private bool IsCanShowCard(Identifier identifier)
    {
        if (identifier == null)
        {
            return false;
        }

        if (identifier.TheTeam == Identifier.Team.My)
        {
            return true;
        }

        Buff[] buffs = identifier.GetComponents<Buff>();

        foreach (var buff in buffs)
        {
            if (buff.IsHideUI() == true)
            {
                return false;
            }
        }

        return true;
    }


    /// <summary>
    /// Types at or above StartLeader take the leader path, which builds its own prefab and does not
    /// strip components. Other types get a CardItem prefab filled as an item or a unit.
    /// </summary>
    private void ShowCardInfo(Identifier identifier)
    {
        if (effectManager == null || panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if ((int)identifier.TheType >= (int)Identifier.Type.StartLeader)
        {
            SetCardLeaderItem(identifier);
            return;
        }

        GameObject theChildGameObject = AddChild((int)Prefab.CardItem);

        if (theChildGameObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(theChildGameObject.transform);

        if (identifier.TheKind == Identifier.Kind.Item)
        {
            SetCardItemItem(theChildGameObject, identifier);
        }
        else
        {
            SetCardItem(theChildGameObject, identifier);
        }

        DestroyComponents(theChildGameObject);
        ShowPanel(identifier, theChildGameObject);
    }

    /// <summary>
    /// Removes the previous card first, so only one card clone sits under the panel at a time.
    /// </summary>
    private GameObject AddChild(int prefabIndex)
    {
        DestroyBeforeCard();
        GameObject prefab = GetPrefab(prefabIndex);

        if (prefab == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return NGUITools.AddChild(panel.gameObject, prefab);
    }

    private void DestroyBeforeCard()
    {
        // Found by Unity's default clone names, so the prefabs must be named CardItem and
        // GameLeaderItem.
        Transform cardTransform = panel.FindChild("CardItem(Clone)");

        if (cardTransform)
        {
            Destroy(cardTransform.gameObject);
        }

        cardTransform = panel.FindChild("GameLeaderItem(Clone)");

        if (cardTransform)
        {
            Destroy(cardTransform.gameObject);
        }
    }

    /// <summary>
    /// Loads the leader card with index 0. Rank and tier sprites come from the own account for team
    /// My and from the opponent account otherwise.
    /// </summary>
    private void SetCardLeaderItem(Identifier identifier)
    {
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        GameObject leaderObject = AddChild((int)Prefab.GameLeaderItem);

        if (leaderObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        var leaderItem = leaderObject.GetComponent<LeaderItem>();

        if (leaderItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        leaderItem.Init();
        leaderItem.Load((int)CardStatus.LeaderCardIndex, identifier.TheType);

        UISprite tier = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameTier, leaderItem.transform);
        UISprite rank = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameRank, leaderItem.transform);

        if (tier == null ||
            rank == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        if (identifier.TheTeam == Identifier.Team.My)
        {
            rankUISetter.Do(userManager.Rank.Type(userManager.MyAccount), rank, tier, true);
        }
        else
        {
            rankUISetter.Do(userManager.Rank.Type(userManager.OpponentAccount), rank, tier, true);
        }

        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(leaderObject.transform);
        ShowPanel(identifier, leaderObject);
    }


    /// <summary>
    /// Swaps the prefab's CardItem for a CardItemItem and fills it from the Item matched by the
    /// identifier's Id, passing no ability.
    /// </summary>
    private void SetCardItemItem(GameObject theGameObject, Identifier identifier)
    {
        if (theGameObject == null || identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        var cardItem = theGameObject.GetComponent<CardItem>();

        if (cardItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        Item item = itemManager.FindItemById(identifier.Id);

        if (item == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        Destroy(cardItem);
        CardItemItem theCardItemItem = theGameObject.AddComponent<CardItemItem>();
        theCardItemItem.Init();
        theCardItemItem.SetLabelUnit(theCardItemItem.gameObject, identifier, null);
        theCardItemItem.SetSpriteItem(theCardItemItem.gameObject, identifier, item);
    }

    /// <summary>
    /// Tokens are filled from the Ability that UnitManager holds for the identifier's Id; other
    /// units load card data by type with count 1. Both then get the skill cartoon for their type.
    /// </summary>
    private void SetCardItem(GameObject theGameObject, Identifier identifier)
    {
        if (theGameObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        CardItem theCardItem = theGameObject.GetComponent<CardItem>();

        if (theCardItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        theCardItem.Init();

        Identifier.Type identifierType = identifier.TheType;

        if (identifier.IsToken())
        {
            Ability ability = unitManager.FindAbility(identifier.Id);

            if (ability == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(3);
                return;
            }

            theCardItem.SetLabelUnit(theCardItem.gameObject, identifier, ability);
            theCardItem.SetSpriteUnit(theCardItem.gameObject, identifier, ability);
        }
        else
        {
            theCardItem.Load(identifierType, (int)CardStatus.HandCardIndex);
        }


        theCardItem.SetSkillCartoon(identifier.TheType);
    }

    /// <summary>
    /// Removes the collider, button, drag components and duplication sprite so the shown copy gets
    /// no clicks or drags. It stops at the first missing piece, leaving any later pieces in place.
    /// </summary>
    private void DestroyComponents(GameObject theGameObject)
    {
        if (theGameObject == null)
        {
            return;
        }

        BoxCollider theBoxCollider = theGameObject.GetComponent<BoxCollider>();

        if (theBoxCollider == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        Destroy(theBoxCollider);
        UIButton theUIButton = theGameObject.GetComponent<UIButton>();

        if (theUIButton == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        Destroy(theUIButton);
        UIDragScrollView theUIDragScrollView = theGameObject.GetComponent<UIDragScrollView>();

        if (theUIDragScrollView == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        Destroy(theUIDragScrollView);
        CardItemDragDropItem theCardItemDragDropItem = theGameObject.GetComponent<CardItemDragDropItem>();

        if (theCardItemDragDropItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        Destroy(theCardItemDragDropItem);
        Transform spriteDuplication = theGameObject.transform.FindChild("SpriteDuplication");

        if (spriteDuplication == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        Destroy(spriteDuplication.gameObject);
    }

    /// <summary>
    /// Resets the range widget to 12 units right, then shows the Buff window. If buffs are listed,
    /// a unit's card and range move 100 left and 20 (MaxRange) down, while a leader's move 50 left.
    /// </summary>
    private void ShowPanel(Identifier identifier, GameObject theChildGameObject)
    {
        if (identifier == null || theChildGameObject == null || gameSkillRange == null || panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        panel.gameObject.SetActive(true);
        gameSkillRange.transform.localPosition = Vector3.right * 12.0f;

        if (ShowBuff(identifier) == true &&
            identifier.IsLeader() == false)
        {
            theChildGameObject.transform.localPosition += (Vector3.left * 100.0f) + (Vector3.down * MaxRange);
            gameSkillRange.transform.localPosition += (Vector3.left * 100.0f) + (Vector3.down * MaxRange);
        }
        else if (ShowBuff(identifier) == true &&
            identifier.IsLeader() == true)
        {
            theChildGameObject.transform.localPosition += (Vector3.left * 50.0f);
            gameSkillRange.transform.localPosition += (Vector3.left * 50.0f);
        }
    }
   
    /// <summary>
    /// Activates the Buff child before filling it; returns false if the child is not found or has
    /// no buffs to show.
    /// </summary>
    private bool ShowBuff(Identifier identifier)
    {
        ShowChild(WndType.Buff);
        var buffWnd = FindChild(WndType.Buff) as BuffWnd;

        if (buffWnd == null)
        {
            return false;
        }

        return buffWnd.ShowBuff(identifier);
    }

    /// <summary>
    /// Whenever the window opens, the card panel and the Buff child start hidden until a long press
    /// fills them.
    /// </summary>
    protected override void OnShow()
    {
        panel.gameObject.SetActive(false);
        HideChild(WndType.Buff);
    }

    /// <summary>
    /// Returns the type of the CardItem found under the panel, or None when the panel or a CardItem
    /// is absent.
    /// </summary>
    public Identifier.Type ShowCardType()
    {
        if (panel == null)
        {
            return Identifier.Type.None;
        }

        CardItem cardItem = panel.GetComponentInChildren<CardItem>();

        if (cardItem == null)
        {
            return Identifier.Type.None;
        }

        return cardItem.TheType;
    }
}
