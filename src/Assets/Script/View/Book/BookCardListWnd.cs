/*
 * Paged card picker shown inside BookWnd. OnInit collects the page slots under "Items", and each
 * tab click or Reset rebuilds a filtered, sorted card list, computes the last page, highlights the
 * tab and shows page 0. Arrows step pages, and each page load empties the slots and spawns card
 * prefabs stripped of drag-and-drop. Clicking a card records its type and kind, loads it into
 * BookWnd, shows the BookUnit child, raises OnClickEvent and hides this window. OnInit must have
 * run before any tab is set, because the slot count divides the card count.
 */
using System.Collections.Generic;
using UnityEngine;

public class BookCardListWnd : Wnd
{
    public delegate void DelegateHandler(GameObject theGameObject);
    /// <summary>
    /// Raised with the clicked card's GameObject after the selection has been loaded into the
    /// parent book window.
    /// </summary>
    public event BookCardListWnd.DelegateHandler OnClickEvent;

    private enum PrefabName
    {
        /// <summary>
        /// Cast to int to pick the card prefab through GetPrefab.
        /// </summary>
        MyCard,
    }

    public enum ViewType
    {
        All,
        Unit,
        Magic,
    }

    private const string GameObjectNameItems = "Items";
    private const string ButtonNameTabAll = "ButtonTabAll";
    private const string ButtonNameTabUnit = "ButtonTabUnit";
    private const string ButtonNameTabMagic = "ButtonTabMagic";
    private const string ButtonNameArrowLeft = "ButtonArrowLeft";
    private const string ButtonNameArrowRight = "ButtonArrowRight";
    /// <summary>
    /// Unity names instantiated copies after the prefab with "(Clone)" appended, so clicks on
    /// spawned cards arrive under this name.
    /// </summary>
    private const string ItemCardSmall = "CardItemSmall(Clone)";
    private const string SpriteNameDuplication = "SpriteDuplication";
    /// <summary>
    /// Scale factor applied to each spawned card; 1.0 sets x and y scale to 1.
    /// </summary>
    private const float ReduceRate = 1.0f;
    /// <summary>
    /// Zero-based index of the last page, recomputed in SetView.
    /// </summary>
    private int MaxPage;
    private int Page;
    /// <summary>
    /// Type and kind of the last clicked card, kept so OnShow can reopen it.
    /// </summary>
    private Identifier.Type IdentifierType;
    private UIButton ButtonLeft;
    private UIButton ButtonRight;
    private CardInfoManager cardInfoManager;
    private BookWnd bookWnd;
    private Identifier.Kind identifierKind;
    /// <summary>
    /// Label color for unselected tabs; the selected tab gets white with a gradient.
    /// </summary>
    private UnityEngine.Color BaseLabelColor = new UnityEngine.Color(0.537f, 0.541f, 0.6f);
    /// <summary>
    /// Slot transforms in hierarchy order; their count is the number of cards per page.
    /// </summary>
    private List<Transform> Items = new List<Transform>();
    private List<CardInfo> cardInfos = new List<CardInfo>();

    public override void SetType()
    {
        this.wndType = WndType.BookCardList;
    }

    protected override void OnInit()
    {
        bookWnd = this.parentWnd as BookWnd;
        if (bookWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        ButtonLeft = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameArrowLeft, this.transform);
        ButtonRight = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameArrowRight, this.transform);

        cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        if (cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        AddItemes();
    }

    private void AddItemes()
    {
        Items.Clear();

        // FindChild searches direct children only.
        Transform items = this.transform.FindChild(GameObjectNameItems);
        if (items == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Iterating a Transform visits its direct children, so slot order follows the hierarchy.
        foreach (Transform item in items)
        {
            Items.Add(item);
        }
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (buttonName.Equals(ButtonNameTabAll))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
            SetView(ViewType.All, buttonName);
        }
        else if (buttonName.Equals(ButtonNameTabUnit))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
            SetView(ViewType.Unit, buttonName);
        }
        else if (buttonName.Equals(ButtonNameTabMagic))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
            SetView(ViewType.Magic, buttonName);
        }
        else if (buttonName.Equals(ButtonNameArrowLeft))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.BookPage);
            UpdatePage(Page - 1);
        }
        else if (buttonName.Equals(ButtonNameArrowRight))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.BookPage);
            UpdatePage(Page + 1);
        }
        else if (buttonName.Equals(ItemCardSmall))
        {
            if (theGameObject == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(1);
                return;
            }

            CardItem item = theGameObject.GetComponent<CardItem>();
            if (item == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }

            // Stored before ShowSelectCard, which reads these fields.
            IdentifierType = item.TheType;
            identifierKind = item.TheKind;
            this.ShowSelectCard();
            OnClickEvent(theGameObject);
            this.Hide();
        }
    }

    private void SetView(ViewType showType, string buttonName)
    {
        AddCardInfos(showType);

        // Example: 20 cards and 8 slots give 19 / 8 = 2, so pages 0 to 2; an empty list gives -1 /
        // 8 = 0 under C# truncating division. Items must not be empty.
        MaxPage = ((cardInfos.Count - 1) / Items.Count);
        ApplyGradient(buttonName);
        UpdatePage(0);
    }

    private void AddCardInfos(ViewType showType)
    {
        if (cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        cardInfos.Clear();
        Dictionary<Identifier.Type, Identifier>.Enumerator enumerator = cardInfoManager.GetEnumerator();
        while (enumerator.MoveNext())
        {
            Identifier identifier = enumerator.Current.Value;
            // A null entry aborts the rebuild, leaving cardInfos partly filled and unsorted.
            if (identifier == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }

            // Together these conditions skip every leader and every token.
            if (identifier.IsLeader() || (identifier.IsToken() && !identifier.IsLeader()))
            {
                continue;
            }

            // Skips the inclusive enum range CeaselessGraveyard..Phantom, so it depends on
            // declaration order.
            if (identifier.TheType >= Identifier.Type.CeaselessGraveyard && identifier.TheType <= Identifier.Type.Phantom)
            {
                continue;
            }
            
            Ability ability = cardInfoManager.GetAbility(identifier.TheType);
            if (ability == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(3);
                return;
            }

            // The All tab keeps both kinds; the other tabs keep only their own kind.
            if (showType == ViewType.Unit && identifier.TheKind != Identifier.Kind.Unit)
            {
                continue;
            }
            else if (showType == ViewType.Magic && identifier.TheKind != Identifier.Kind.Magic)
            {
                continue;
            }

            cardInfos.Add(new CardInfo(identifier, ability, 1));
        }

        // Sorted with CardInfo.SortLowMana before paging, so slot contents follow that order.
        cardInfos.Sort(CardInfo.SortLowMana);
    }

    private void UpdatePage(int thePage)
    {
        // Arrows are hidden at the ends, so button clicks keep Page within 0..MaxPage; with a
        // single page both arrows are hidden.
        Page = thePage;

        ButtonLeft.gameObject.SetActive(true);
        ButtonRight.gameObject.SetActive(true);

        if (Page == 0)
        {
            ButtonLeft.gameObject.SetActive(false);
        }

        if (Page == MaxPage)
        {
            ButtonRight.gameObject.SetActive(false);
        }

        Load();
    }

    private void Load()
    {
        // Old cards are cleared from every slot first so a short last page shows no leftovers.
        ReserveDestroyItemChilds();

        // Example: page 2 with 8 slots shows cards 16 to 23; slots past the end of the list stay
        // empty.
        int offset = Page * Items.Count;
        int Max = cardInfos.Count;

        for (int i = 0; i < Items.Count; i++)
        {
            if (i + offset >= Max)
            {
                continue;
            }

            AddChild(GetPrefab((int)PrefabName.MyCard), cardInfos[i + offset].TheType, Items[i].gameObject);
        }
    }

    private void ReserveDestroyItemChilds()
    {
        foreach (Transform item in Items)
        {
            NGUITools.DestroyChildren(item);
        }
    }

    private void AddChild(GameObject prefab, Identifier.Type type, GameObject parent)
    {
        // None is skipped before the null checks, so it logs nothing.
        if (Identifier.Type.None == type)
        {
            return;
        }

        if (prefab == null || parent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        GameObject item = NGUITools.AddChild(parent, prefab);
        if (item == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        CardItem script_item = item.GetComponent<CardItem>();
        if (script_item == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        script_item.Init();
        script_item.Load(type, 1);
        script_item.transform.localScale = (Vector2.one * ReduceRate);
        // Removes drag-and-drop and the duplication marker so the card acts as a plain clickable
        // entry in the book.
        this.DestroyComponent(item);
        item.transform.localPosition += (UnityEngine.Vector3.up * 2.0f);
        item.AddComponent<ButtonClicker>();

        // Applies the shared font and atlas to the new card's whole hierarchy.
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(item.transform);
    }

    private void DestroyComponent(GameObject item)
    {
        if (item == null)
        {
            return;
        }

        // Without a drag-drop component the method returns before the duplication sprite is
        // removed.
        CardItemDragDropItem ddItem = item.GetComponent<CardItemDragDropItem>();
        if (ddItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Object.Destroy takes effect at the end of the frame, not immediately.
        GameObject.Destroy(ddItem);

        Transform sprite = item.transform.FindChild(SpriteNameDuplication);
        if (sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        GameObject.Destroy(sprite.gameObject);
    }

    private void ShowSelectCard()
    {
        if (bookWnd == null)
        {
            return;
        }
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardInCard);
        // The parent loads the selected card before its BookUnit child is shown.
        bookWnd.Load(IdentifierType, identifierKind);
        bookWnd.ShowChild(WndType.BookUnit);
    }

    protected override void OnShow()
    {
        if (bookWnd == null)
        {
            return;
        }

        // When the parent reports IsTry, this window redraws the current page, reopens the last
        // selected card and hides itself at once.
        if (bookWnd.IsTry())
        {
            UpdatePage(Page);
            ShowSelectCard();
            this.Hide();
        }
    }

    /// <summary>
    /// Returns to the All tab state and rebuilds the list from page 0.
    /// </summary>
    public void Reset()
    {
        ResetToggle();
        SetView(ViewType.All, ButtonNameTabAll);
    }

    private void ResetToggle()
    {
        // GetComponentsInChildren without arguments skips inactive objects, so hidden toggles keep
        // their value.
        UIToggle[] toggles = this.transform.GetComponentsInChildren<UIToggle>();
        for (int i = 0; i < toggles.Length; i++)
        {
            if (toggles[i].gameObject.name.Equals(ButtonNameTabAll))
            {
                toggles[i].value = true;
            }
            else
            {
                toggles[i].value = false;
            }
        }
    }

    private void ApplyGradient(string buttonName)
    {
        UIToggle[] toggles = this.transform.GetComponentsInChildren<UIToggle>();
        UILabel label = null;
        foreach (UIToggle toggle in toggles)
        {
            // A tab without a label aborts the loop, leaving later tabs unstyled.
            label = toggle.GetComponentInChildren<UILabel>();
            if (label == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(1);
                return;
            }

            if (toggle.gameObject.name.Equals(buttonName))
            {
                label.color = UnityEngine.Color.white;
                label.applyGradient = true;
            }
            else
            {
                label.color = BaseLabelColor;
                label.applyGradient = false;
            }
        }
    }
}
