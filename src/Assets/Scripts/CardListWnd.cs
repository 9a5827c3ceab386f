/*
 * Shows the player's owned cards as a paged grid of fixed slots and keeps a persisted list of card
 * types still marked as new. OnInit resolves the sibling windows, managers and count label, loads
 * the new-card list from the save XML and collects the slot transforms. SetView then rebuilds
 * cardInfos from the user's card data by grouping copies per type, sorts it and computes the last
 * page. UpdatePage clamps the page, refills the slots and asks the deck edit window to recompute.
 * The deck edit window works on the displayed items through AddOneQuantity, OutQuantityAndDestroy
 * and BlockCard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 카드 목록 창 클래스.
/// </summary>
public class CardListWnd : CardItemGrid
{
    /// <summary>
    /// Both arrow names serve as child lookup keys in OnInit and as click keys in OnClick, so each
    /// must match the button object's name.
    /// </summary>
    private const string ButtonNameArrowLeft = "ButtonArrowLeft";
    private const string ButtonNameArrowRight = "ButtonArrowRight";
    private const string GameObjectNameItems = "Items";
    /// <summary>
    /// OnClick routes clicks by object name, so this must equal the name of each card instantiated
    /// by AddChild.
    /// </summary>
    private const string ButtonNameItem = "CardItem(Clone)";
    /// <summary>
    /// AddChild uses this as the scale factor for every card placed in a slot.
    /// </summary>
    private const float ReduceRate = 0.4f;

    /// <summary>
    /// 마지막 페이지.
    /// </summary>
    private int maxPage;

    /// <summary>
    /// 현재 페이지.
    /// </summary>
    private int page;

    /// <summary>
    /// 왼쪽 버튼.
    /// </summary>
    private UIButton buttonLeft;

    /// <summary>
    /// 오른쪽 버튼.
    /// </summary>
    private UIButton buttonRight;

    /// <summary>
    /// 덱 편집 창.
    /// </summary>
    private DeckEditWnd deckEditWnd;

    /// <summary>
    /// 카드 정보 매니저.
    /// </summary>
    private CardInfoManager cardInfoManager;

    /// <summary>
    /// 유저 매니저.
    /// </summary>
    private UserManager userManager;

    /// <summary>
    /// 내 카드 크게 보기 창.
    /// </summary>
    private MyCardShowBigWnd myCardShowBigWnd;

    /// <summary>
    /// 트윈 확대.
    /// </summary>
    private TweenScale tweenScaleCount;

    /// <summary>
    /// 정렬 설정.
    /// </summary>
    private SortType sortType = SortType.LowMana;

    /// <summary>
    /// 카드 정보 리스트.
    /// </summary>
    private List<MyCardInfo> cardInfos = new List<MyCardInfo>();
    
    /// <summary>
    /// 새 카드 리스트.
    /// </summary>
    private List<Identifier.Type> newCardTypes = new List<Identifier.Type>();

    /// <summary>
    /// 자식 프리팹 종류.
    /// </summary>
    private enum PrefabType
    {
        /// <summary>
        /// GetPrefab maps CardItem to the manager's card prefab, and Load uses Blank for slots past
        /// the end of cardInfos.
        /// </summary>
        CardItem,
        Blank,
    }

    /// <summary>
    /// 정렬 방식.
    /// </summary>
    public enum SortType
    {
        /// <summary>
        /// SortCardInfos maps each value to a comparer. Recent and Category use MyCardInfo
        /// comparers, and the others use CardInfo comparers.
        /// </summary>
        Recent,
        HighMana,
        LowMana,
        Rarity,
        Category,
        TypeNumber,
    }

    public delegate void DelegateHandler(GameObject theGameObject);
    /// <summary>
    /// OnClick raises this with the clicked card object before it clears that card's new mark.
    /// </summary>
    public event DelegateHandler OnClickEvent = null;

    /// <summary>
    /// 정렬 방식.
    /// </summary>
    public SortType TheSortType { get { return sortType; } }

    /// <summary>
    /// 새 카드 개수.
    /// </summary>
    public int NewCardTypeCount { get { return newCardTypes.Count; } }

    /// <summary>
    /// 창 종류를 설정한다.
    /// </summary>
    public override void SetType()
    {
        // OnInit appends this value's string to LabelNameCount to find the count label, so it has
        // to be set before OnInit runs.
        wndType = WndType.CardList;
    }

    /// <summary>
    /// 초기화.
    /// </summary>
    protected override void OnInit()
    {
        // The base setup runs first, since the lookups below use parentWnd and labelCount from the
        // base class.
        base.OnInit();

        buttonLeft = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameArrowLeft, transform);
        buttonRight = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameArrowRight, transform);

        // Each failed lookup logs its own code and returns, which leaves the later fields null and
        // skips LoadXml and AddItems.
        deckEditWnd = parentWnd.FindChild(WndType.DeckEdit) as DeckEditWnd;
        if (deckEditWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        if (cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        myCardShowBigWnd = parentWnd.FindChild(WndType.MyCardShowBig) as MyCardShowBigWnd;
        if (myCardShowBigWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // The count label is searched under the parent window rather than this one.
        labelCount = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameCount + wndType.ToString(), parentWnd.transform);
        if (labelCount == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        tweenScaleCount = labelCount.gameObject.GetComponent<TweenScale>();
        if (tweenScaleCount == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }
        // Once the forward tween finishes it plays in reverse, so each PlayForward in
        // AddOneQuantity makes the label pulse and settle back.
        tweenScaleCount.SetOnFinished(tweenScaleCount.PlayReverse);

        // LoadXml seeds newCardTypes, which AddChild and AddCardInfos check. AddItems fills the
        // slot list whose count SetView divides by.
        LoadXml();
        AddItems();
    }

    private void LoadXml()
    {
        // Clearing first keeps a reload from piling on entries. A missing file then means no card
        // is new.
        newCardTypes.Clear();

        string file = MonoSingleton<UtilManager>.Instance.GetFileFullName("/save/NewCardTypes.xml");
        bool has = System.IO.File.Exists(file);
        if (has == false)
        {
            return;
        }
             
        XmlNewCardTypes xmlNewCardTypes;
        MonoSingleton<XMLController>.Instance.ReadXML(out xmlNewCardTypes, file);
        if (xmlNewCardTypes == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // AddNewCardType skips duplicates, so a type listed twice in the file is kept once.
        foreach (int type in xmlNewCardTypes.newCardTypes)
        {
            AddNewCardType((Identifier.Type)type);
        }

        // 내 카드 새 카드 표시.
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        // Failing here affects only the lobby badge, since newCardTypes is already filled.
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        LobbyWnd lobbyWnd = topWnd.FindChild(WndType.Lobby) as LobbyWnd;
        if (lobbyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // This only turns the lobby's new mark on. Nothing in this method turns it off.
        if (newCardTypes.Count != 0)
        {
            lobbyWnd.MyCardNew(true);
        }        
    }

    private void AddItems()
    {
        // Every direct child of the Items object becomes a slot, in hierarchy order. The slot
        // count is the page size.
        items.Clear();
        Transform parent = transform.FindChild(GameObjectNameItems);
        if (parent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        foreach (Transform t in parent) 
        {
            items.Add(t);
        }
    }

    /// <summary>
    /// 버튼 클릭 이벤트.
    /// </summary>
    /// <param name="buttonName">버튼 이름.</param>
    public override void OnClick(string buttonName, GameObject gameObject)
    {
        if (buttonName.Equals(ButtonNameArrowLeft))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.BookPage);
            // UpdatePage clamps its argument, so clicking past either end stays on the edge page.
            UpdatePage(page - 1);
        }
        else if (buttonName.Equals(ButtonNameArrowRight))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.BookPage);
            UpdatePage(page + 1);
        }
        else if (buttonName.Equals(ButtonNameItem))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardInCard);
            OnClickEvent.Invoke(gameObject);

            // The new mark is cleared only on a click, after subscribers have been notified.
            RemoveNewCardInfo(gameObject);
        }
    }

    /// <summary>
    /// 새 카드 정보를 제거한다.
    /// </summary>
    /// <param name="theGameObject">카드 게임오브젝트.</param>
    public void RemoveNewCardInfo(GameObject theGameObject)
    {
        // Nothing changes unless the clicked card's type is in newCardTypes. In that case the
        // sprite is hidden, the type is removed, the file is rewritten at once, and the cached
        // info is updated to match.
        if (theGameObject == null)
        {
            return;
        }

        CardItem cardItem = theGameObject.GetComponent<CardItem>();
        if (cardItem == null)
        {
            return;
        }
        if (CheckNewType(cardItem.TheType))
        {
            cardItem.SetNewSprite(false);
            newCardTypes.Remove(cardItem.TheType);
            SaveNewCardTypeXml();

            MyCardInfo myCardInfo = cardInfos.Find(x => x.TheType == cardItem.TheType);
            if (myCardInfo != null)
            {
                myCardInfo.SetNewCard(false);
            }
        }
    }

    /// <summary>
    /// 카드 정보를 정렬한다.
    /// </summary>
    private void SortCardInfos()
    {
        // If sortType matches no branch, cardInfos keeps the order AddCardInfos built.
        if (sortType == SortType.Recent)
        {
            cardInfos.Sort(MyCardInfo.Recent);
        }
        else if (sortType == SortType.HighMana)
        {
            cardInfos.Sort(CardInfo.SortHighMana);
        }
        else if (sortType == SortType.LowMana)
        {
            cardInfos.Sort(CardInfo.SortLowMana);
        }
        else if (sortType == SortType.Rarity)
        {
            cardInfos.Sort(CardInfo.SortRarity);
        }
        else if (sortType == SortType.Category)
        {
            cardInfos.Sort(MyCardInfo.SortCategory);
        }
        else if (sortType == SortType.TypeNumber)
        {
            cardInfos.Sort(CardInfo.SortTypeNumber);
        }
    }

    /// <summary>
    /// 타입에 따른 카드 개수를 얻는다.
    /// </summary>
    /// <param name="type">카드 타입.</param>
    /// <returns>카드 개수.</returns>
    private int GetQuantityByType(int type)
    {
        // A type the account does not own returns 0 instead of failing on the dictionary index.
        IDictionary<int, int> types = userManager.Card.GetTypes(userManager.MyAccount);
        if (types.ContainsKey(type) == false)
        {
            return 0;
        }
        return types[type];
    }

    /// <summary>
    /// 페이지 갱신.
    /// </summary>
    /// <param name="thePage">현재 페이지.</param>
    private void UpdatePage(int thePage)
    {
        // Example: with maxPage 2, a request for 3 becomes 2 and a request for -1 becomes 0.
        if (thePage < 0)
        {
            thePage = 0;
        }
        else if (thePage > maxPage)
        {
            thePage = maxPage;
        }
        page = thePage;

        // Both arrows are enabled first and then hidden at the ends. When maxPage is 0, page 0 is
        // both ends, so both arrows hide.
        buttonLeft.gameObject.SetActive(true);
        buttonRight.gameObject.SetActive(true);

        if (page == 0)
        {
            buttonLeft.gameObject.SetActive(false);
        }
        if (page == maxPage)
        {
            buttonRight.gameObject.SetActive(false);
        }

        // The slots are refilled before the deck edit window recomputes, so it sees the current
        // page's items.
        Load();
        ComputeOutCardList();
    }

    /// <summary>
    /// 아이템을 로드한다.
    /// </summary>
    private void Load()
    {
        // Every slot is emptied before the refill, so the slots do not accumulate children across
        // page changes.
        ReserveDestroyFormChilds();

        // Example: with 8 slots, page 2 and 20 cards, start is 16. Slots 0 to 3 get cards 16 to
        // 19, and slots 4 to 7 get blanks.
        int start = page * items.Count;
        int maxCount = cardInfos.Count;
        for (int i = 0; i < items.Count; ++i)
        {
            if (i + start < maxCount) 
            {
                AddChild(GetPrefab(PrefabType.CardItem),
                    cardInfos[i + start].TheType, cardInfos[i + start].Quantity, items[i].gameObject);
            }
            else
            {
                GameObject child = NGUITools.AddChild(items[i].gameObject, GetPrefab(PrefabType.Blank));
                if (child == null)
                {
                    MonoSingleton<CLog>.Instance.ErrorLog();
                    // If a blank fails to instantiate, the remaining slots of this page stay
                    // empty.
                    return;
                }
                MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(child.transform);
            }            
        }
    }

    /// <summary>
    /// 현재 항목의 자식들을 파괴 예약한다.
    /// </summary>
    private void ReserveDestroyFormChilds()
    {
        foreach (Transform item in items) 
        {
            NGUITools.DestroyChildren(item);            
        }
    }

    /// <summary>
    /// 자식을 추가한다.
    /// </summary>
    /// <param name="prefab">프리팹.</param>
    /// <param name="type">타입.</param>
    /// <param name="quantity">수량.</param>
    /// <param name="parent">부모.</param>
    private void AddChild(GameObject prefab, Identifier.Type type, int quantity, GameObject parent)
    {
        // A None type places nothing, not even a blank, so its slot stays empty.
        if (type == Identifier.Type.None)
        {
            return;
        }

        if (prefab == null || parent == null) 
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        GameObject child = NGUITools.AddChild(parent, prefab);
        if (child == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // The clicker is attached to each new card before the CardItem setup runs.
        child.AddComponent<ButtonClicker>();

        CardItem cardItem = child.GetComponent<CardItem>();
        if (cardItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        cardItem.Init();
        cardItem.Load(type, quantity);
        cardItem.SetActiveEntityLevel(true);
        // Each card is shrunk to 0.4 of the prefab's scale on x and y so it fits a slot.
        cardItem.transform.localScale = Vector2.one * ReduceRate;
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(child.transform);

        // Cards of a type listed in newCardTypes get the new sprite when they are created.
        if (CheckNewType(cardItem.TheType))
        {
            cardItem.SetNewSprite(true);
        }
    }

    /// <summary>
    /// 새 카드 체크.
    /// </summary>
    /// <param name="theType">찾을 타입.</param>
    /// <returns>결과.</returns>
    private bool CheckNewType(Identifier.Type theType)
    {
        // List.Find returns default(Identifier.Type) when nothing matches. Any result equal to
        // None counts as not found, so asking about None returns false.
        Identifier.Type type = newCardTypes.Find(x => x == theType);
        if (type != Identifier.Type.None)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 카드 리스트에서 나갈 카드를 업데이트한다.
    /// </summary>
    private void ComputeOutCardList()
    {
        // The deck edit window is asked to recompute only while it is shown.
        if (deckEditWnd.IsShow() == false)
        {
            return;
        }
        deckEditWnd.ComputeOutCardList();
    }

    /// <summary>
    /// 보이는 상태에서의 처리.
    /// </summary>
    protected override void OnShow()
    {
        // If OnInit stopped before this lookup, showing the window does nothing.
        if (myCardShowBigWnd == null)
        {
            return;
        }

        // The big card view is closed, and the list is rebuilt from page 0 each time the window is
        // shown.
        myCardShowBigWnd.Hide();

        SetView(0);
    }

    /// <summary>
    /// 뷰 설정.
    /// </summary>
    /// <param name="thePage">현재 페이지.</param>
    private void SetView(int thePage)
    {
        // Dividing by items.Count below requires at least one slot.
        AddCardInfos();

        // 최대 페이지 계산.
        maxPage = cardInfos.Count / items.Count;

        // 나머지가 0이면 맨 끝 페이지가 비어 있으므로 하나 감소.
        if (maxPage > 0 && cardInfos.Count % items.Count == 0)
        {
            // Example: with 8 slots, 16 cards give 16 / 8 = 2 and remainder 0, so maxPage becomes
            // 1 and pages 0 and 1 are used. 17 cards keep maxPage 2, and 0 cards give 0.
            --maxPage;
        }

        // Because UpdatePage clamps, rebuilding at the current page after the card count shrinks
        // lands on the new last page.
        UpdatePage(thePage);
        ComputeCount();
    }

    /// <summary>
    /// 카드 정보를 추가한다.
    /// </summary>
    private void AddCardInfos()
    {
        // If init failed, cardInfos keeps its previous contents.
        if (userManager == null || cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 카드 정보 클리어.
        cardInfos.Clear();
        // Each CardData is one owned copy. Copies are grouped by type into one MyCardInfo, which
        // is created with a quantity argument of 1 and gets AddQuantity and the copy's Id for each
        // further copy.
        IList<CardData> cardDatas = userManager.Card.GetDatas(userManager.MyAccount);
        foreach (CardData data in cardDatas)
        {
            Ability abilityPrefab = cardInfoManager.GetAbility((Identifier.Type)data.Type);
            // A missing prefab for any card stops the build, leaving cardInfos partly filled and
            // unsorted.
            if (abilityPrefab == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }

            Identifier identifierPrefab = cardInfoManager.GetIdentifier((Identifier.Type)data.Type);
            if (identifierPrefab == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(3);
                return;
            }

            // 정보 찾기.
            MyCardInfo myCardInfo = cardInfos.Find(x => x.TheType == (Identifier.Type)data.Type);
            if (myCardInfo == null)
            {
                myCardInfo = new MyCardInfo(identifierPrefab, 
                    data.Id, abilityPrefab, 1);
                if (CheckNewType(identifierPrefab.TheType) == true)
                {
                    myCardInfo.SetNewCard(true);
                }
                cardInfos.Add(myCardInfo);
            }
            // 카드가 있는 경우.
            else
            {
                // The new flag is reset from newCardTypes on every later copy, so the cached info
                // follows the current list.
                if (CheckNewType(identifierPrefab.TheType) == true)
                {
                    myCardInfo.SetNewCard(true);
                }
                else
                {
                    myCardInfo.SetNewCard(false);
                }
                myCardInfo.UpdateId(data.Id);
                myCardInfo.AddQuantity();
            }
        }

        // Sorting happens once, after all copies are grouped.
        SortCardInfos();
    }

    /// <summary>
    /// 개수 구하기.
    /// </summary>
    private void ComputeCount()
    {
        // When init stopped early the label is left unchanged.
        if (deckEditWnd == null)
        {
            return;
        }

        // The label shows the sum of all quantities, minus the deck's count while the deck editor
        // is shown. Example: 30 owned cards with a 12-card deck shows 18.
        InitCount();
        foreach (MyCardInfo myCardInfo in cardInfos)
        {
            // 모든 개수를 더한다.
            AddCount(myCardInfo.Quantity);
        }

        if (deckEditWnd.IsShow())
        {
            // 덱 갯수 만큼 뺀다.
            AddCount(-deckEditWnd.GetCount());
        }
    }

    /// <summary>
    /// 인벤토리 창 내 카드 하나 추가.
    /// </summary>
    /// <param name="theType">타입.</param>
    /// <returns>결과.</returns>
    public override bool AddOneQuantity(Identifier.Type theType)
    {
        // A None type changes nothing and returns false.
        if (theType == Identifier.Type.None)
        {
            return false;
        }
        // The count and the pulse happen before the search. If no matching card is on the current
        // page, the method still returns false after this.
        AddCount(1);
        tweenScaleCount.PlayForward();

        foreach (Transform item in items) 
        {
            foreach (Transform child in item) 
            {
                CardItem cardItem = child.GetComponent<CardItem>();
                if (cardItem == null)
                {
                    continue;
                }

                // 타입이 다르면 넘어간다.
                if (cardItem.TheType != theType) 
                {
                    continue;
                }

                // Only the first matching card on the current page is incremented, and its drag is
                // re-enabled.
                cardItem.AddOneQuantity();

                // 더 이상의 자식 객체에 대하여 탐색이 필요하지
                // 않으므로 리턴한다.
                SetActiveDragDrop(cardItem, true);

                return true;
            }
        }

        // 검색된 항목 없음.
        return false;
    }

    /// <summary>
    /// 드래그로 인벤토리에 넣기 기능을 활성화/비활성화 한다.
    /// </summary>
    /// <param name="cardItem">카드 아이템.</param>
    /// <param name="active">활성 여부.</param>
    private void SetActiveDragDrop(CardItem cardItem, bool active)
    {
        // Cards without a drag-drop component are left as they are.
        if (cardItem == null)
        {
            return;
        }

        CardItemDragDropItem dragDropItem = cardItem.GetComponent<CardItemDragDropItem>();
        if (dragDropItem == null) 
        {
            return;
        }

        dragDropItem.enabled = active;
    }

    /// <summary>
    /// 개수 갱신.
    /// </summary>
    public void UpdateCount()
    {
        // This lowers the displayed count by a fixed 24 through AddCount. It does not recompute
        // the count from cardInfos.
        AddCount(-24);
    }

    /// <summary>
    /// 수량을 빼고 파괴한다.
    /// </summary>
    /// <param name="item">카드 아이템.</param>
    public void OutQuantityAndDestroy(CardItem item)
    {
        // Only the first displayed card whose type matches the given item is affected. If that
        // type is not on the current page, nothing happens.
        if (item == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (item.TheType == Identifier.Type.None)
        {
            return;
        }

        foreach (Transform parent in items)
        {
            foreach (Transform child in parent)
            {
                CardItem cardItem = child.GetComponent<CardItem>();
                if (cardItem == null)
                {
                    continue;
                }

                // 타입이 다르면 넘어간다.
                if (cardItem.TheType != item.TheType)
                {
                    continue;
                }

                // The number removed comes from the given item, while the change is applied to the
                // matching card in the slot.
                DoOutQuantityAndDestroy(item.GetQuantity(), cardItem);

                // 2장 넘게 쓸 수 있는 카드이다.
                if (item.IsTwoMore())
                {
                    // The card is greyed with the same color BlockCard uses, but its drag stays
                    // enabled.
                    cardItem.SetColor(new Color(0.3f, 0.3f, 0.3f, 1));
                }

                // 더 이상의 자식 객체에 대하여 탐색이 필요하지
                // 않으므로 리턴한다.
                return;
            }
        }
    }

    /// <summary>
    /// 자식을 수량을 빼고 파괴한다.
    /// </summary>
    /// <param name="quantity">수량.</param>
    /// <param name="item">부모.</param>
    private void DoOutQuantityAndDestroy(int quantity, CardItem Item)
    {
        if (Item == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // A quantity of zero or less makes no calls.
        for (int i = 0; i < quantity; ++i)
        {
            Item.OutOneQuantity();
        }
    }

    /// <summary>
    /// 카드를 막는다.
    /// </summary>
    /// <param name="type">막을 카드.</param>
    public void BlockCard(Identifier.Type type)
    {
        // Unlike the methods above, this does not stop at the first match. Every matching card on
        // the page is greyed and made undraggable.
        if (type == Identifier.Type.None)
        {
            return;
        }

        foreach (Transform item in items)
        {
            foreach (Transform child in item)
            {
                CardItem cardItem = child.GetComponent<CardItem>();
                if (cardItem == null)
                {
                    continue;
                }

                // 타입이 다르면 넘어간다.
                if (cardItem.TheType != type)
                {
                    continue;
                }

                // 블락 처리.
                cardItem.SetColor(new Color(0.3f, 0.3f, 0.3f, 1));
                SetActiveDragDrop(cardItem, false);
            }
        }
    }

    /// <summary>
    /// 존재하는 페이지를 세팅한다.
    /// </summary>
    public void SetViewCurrentPage()
    {
        // The list is rebuilt while keeping the page, which UpdatePage clamps if it no longer
        // exists.
        SetView(page);
    }

    /// <summary>
    /// 프리팹을 가져온다.
    /// </summary>
    /// <param name="prefabType">프리팹 타입.</param>
    /// <returns>게임오브젝트.</returns>
    private GameObject GetPrefab(PrefabType prefabType)
    {
        switch (prefabType)
        {
            case PrefabType.CardItem:
                return cardInfoManager.GetSpecificCardItem();
            case PrefabType.Blank:
                return cardInfoManager.GetBlank();
        }
        // An unlisted type returns null, which makes AddChild log an error and place nothing.
        return null;
    }

    /// <summary>
    /// 정렬 방식 설정.
    /// </summary>
    /// <param name="theSortType">정렬 방식.</param>
    public void SetViewSort(SortType theSortType)
    {
        // Changing the sort order rebuilds the list and returns to the first page.
        sortType = theSortType;
        SetView(0);
    }

    /// <summary>
    /// 새 카드 타입을 추가한다.
    /// </summary>
    /// <param name="theType">추가할 타입.</param>
    public void AddNewCardType(Identifier.Type theType)
    {
        // Duplicates are ignored, so each type appears at most once in the list.
        if (CheckNewType(theType))
        {
            return;
        }

        newCardTypes.Add(theType);
    }

    /// <summary>
    /// 새 카드 세이브 파일 쓰기.
    /// </summary>
    public void SaveNewCardTypeXml()
    {
        // The whole file at the path LoadXml reads is rewritten from the current list. An empty
        // list still writes a file.
        string file = MonoSingleton<UtilManager>.Instance.GetFileFullName("/save/NewCardTypes.xml");
        XmlNewCardTypes xmlNewCardTypes = new XmlNewCardTypes();
        foreach (Identifier.Type type in newCardTypes)
        {
            xmlNewCardTypes.newCardTypes.Add((int)type);
        }
        MonoSingleton<XMLController>.Instance.WriteXML(xmlNewCardTypes, file);
    }

    /// <summary>
    /// 어플리케이션 종료.
    /// </summary>
    private void OnApplicationQuit()
    {
        // Unity calls this on quit, so marks added through AddNewCardType without a later save are
        // persisted here.
        SaveNewCardTypeXml();
    }
}
