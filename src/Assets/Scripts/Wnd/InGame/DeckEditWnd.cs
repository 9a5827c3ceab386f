/*
 * Builds and edits one deck as a grid of small card entries inside a scroll view. OnInit must run
 * first: it resolves the child widgets, the sibling deck list and card list windows, and the
 * managers, and it stops at the first one that is missing. Load rebuilds the grid from the stored
 * card types and quantities of a deck, and CreateDeck clears the grid for a new deck, whose id is
 * marked with int.MaxValue. AddChild, AddOneQuantity and OutOneQuantity change the entries and
 * keep the inherited count, the scroll view state and the deck-full state in step. The deck caps
 * at 24 cards: below the cap a blank placeholder sits in the grid, and at the cap the placeholder
 * is removed and a full effect is shown. The OK button sends the grid, the name and the text in
 * stringbuilder through DeckSender, using Make or Renew depending on the deck id.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class DeckEditWnd : CardItemGrid
{
    /// <summary>
    /// These paths are resolved relative to this window's transform by UtilManager.GetChild in
    /// OnInit.
    /// </summary>
    private const string GridName           = "Container/PanelCards/Grid";
    private const string PanelNameEtc       = "PanelEtc";
    private const string PanelNameCards     = "Container/PanelCards";
    private const string ButtonNameCancel   = "ButtonCancel";
    private const string ButtonNameOk       = "ButtonOK";
    private const string ButtonNameEdit     = "ButtonEdit";
    private const string ButtonNameDelete   = "ButtonDelete";
    private const string ButtonNameEtc      = "ButtonEtc";
    private const string InputName          = "InputName";
    private const string LabelNameMax       = "LabelMax";

    /// <summary>
    /// The values are passed to GetPrefab as indexes. MyCardItemSmall is the card entry, and Blank
    /// is the empty holder used both as the parent of each entry and as the placeholder slot.
    /// </summary>
    private enum PrefabType
    {
        MyCardItemSmall = 0,
        Blank = 1,
    }

    /// <summary>
    /// SetScrollView enables scrolling only when items holds at least this many entries: with 4
    /// entries it is disabled, and with 5 it is enabled.
    /// </summary>
    private const int ScrollCount = 5;

    /// <summary>
    /// 덱 ID
    /// </summary>
    private int deckId;

    /// <summary>
    /// 카드가 추가되는 그리드
    /// </summary>
    private UIGrid uigrid;

    /// <summary>
    /// 교환 및 초기화 등의 기능
    /// </summary>
    private UIPanel panelEtc;

    /// <summary>
    /// 전체 패널
    /// </summary>
    private UIPanel panelCards;

    /// <summary>
    /// 덱을 DeckList에 추가해야한다.
    /// </summary>
    private DeckListWnd deckList;

    /// <summary>
    /// 카드리스트로부터 on/off 시켜줘야 한다.
    /// </summary>
    private CardListWnd cardListWnd;

    /// <summary>
    /// 그리드를 담은 스크롤뷰
    /// </summary>
    private UIScrollView uiScrollView;

    /// <summary>
    /// DeckList 갱신 및 초기화를 위해 전송할 객체
    /// </summary>
    private DeckSender deckSender = new DeckSender();

    /// <summary>
    /// 덱 네임
    /// </summary>
    private UIInput inputDeckName;

    /// <summary>
    /// 부모 창
    /// </summary>
    private MyCardWnd myCardWnd;

    /// <summary>
    /// 유저 매니저 객체
    /// </summary>
    private UserManager userManager;

    /// <summary>
    /// 이펙트 매니저
    /// </summary>
    private EffectManager effectManager;

    /// <summary>
    /// on/off
    /// </summary>
    private UIButton buttonEtc;

    /// <summary>
    /// DeckFull Effect
    /// </summary>
    private Effect effect;

    /// <summary>
    /// 일러스트
    /// </summary>
    private UISprite spriteIllustration;

    /// <summary>
    /// 덱 전송 시 함께 보낼 String Builder
    /// </summary>
    private StringBuilder stringbuilder = new StringBuilder();

    /// <summary>
    /// DeckEditWnd의 Count 올라갔다 내려갔다 Tween
    /// </summary>
    private TweenScale tweenScaleCount;

    /// <summary>
    /// 선택된 카드 아이템들
    /// </summary>
    private List<CardItem> cardItems = new List<CardItem>();

    /// <summary>
    /// 뭔가 없을 때 채워주는 객체
    /// </summary>
    private GameObject blankItem;
    
    /// <summary>
    /// The window type set here is also used by OnInit to build the name of the count label.
    /// </summary>
    public override void SetType()
    {
        wndType = WndType.DeckEdit;
    }

    /// <summary>
    /// Each failed lookup logs its own code and returns, so every later field stays null; the other
    /// methods check the fields they use before touching them.
    /// </summary>
    protected override void OnInit()
    {
        deckList = parentWnd.FindChild(WndType.DeckList) as DeckListWnd;
        if (deckList == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        uigrid = MonoSingleton<UtilManager>.Instance.GetChild<UIGrid>(GridName, transform);
        if (uigrid == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // The grid orders its children with CardItem.SortRising, and ReActiveGrid runs after every
        // reposition.
        uigrid.onCustomSort = CardItem.SortRising;
        uigrid.onReposition += ReActiveGrid;

        // The scroll view is expected on the grid's direct parent, matching the GridName path
        // under PanelCards.
        Transform tempTransform = uigrid.transform.parent;
        if(tempTransform == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        uiScrollView = tempTransform.GetComponent<UIScrollView>();
        if(uiScrollView == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        panelEtc = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelNameEtc, transform);
        if (panelEtc == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
        // The etc panel starts hidden, and ButtonEtc in OnClick toggles it.
        panelEtc.gameObject.SetActive(false);

        cardListWnd = parentWnd.FindChild(WndType.CardList) as CardListWnd;
        if (cardListWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        inputDeckName = MonoSingleton<UtilManager>.Instance.GetChild<UIInput>(InputName, transform);

        myCardWnd = parentWnd as MyCardWnd;
        if (myCardWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }

        UILabel uiLabel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameMax, transform);
        if (uiLabel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(10);
            return;
        }
        // Shows the same cap of 24 that IsMax checks.
        uiLabel.text = 24.ToString();

        buttonEtc = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameEtc, transform);
        if (buttonEtc == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(11);
            return;
        }
        buttonEtc.gameObject.SetActive(true);

        panelCards = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelNameCards, transform);
        if (panelCards == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(12);
            return;
        }

        // The name is the inherited LabelNameCount followed by the window type name, so it depends
        // on wndType having been set by SetType.
        labelCount = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameCount + wndType.ToString(), transform);
        if (labelCount == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(13);
            return;
        }

        tweenScaleCount = labelCount.gameObject.GetComponent<TweenScale>();
        if (tweenScaleCount == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(14);
            return;
        }
        // When the forward play ends, the tween reverses, so each PlayForward gives the count
        // label one pulse that returns to its starting scale.
        tweenScaleCount.SetOnFinished(tweenScaleCount.PlayReverse);

        spriteIllustration = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>("PanelIllustration/SpriteIllustration", transform);
        if (spriteIllustration == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(15);
            return;
        }

        // These two calls are reached only when every lookup above has succeeded.
        deckSender.Init(userManager);
        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        // Sets the localized text of the OK and Cancel labels under this window.
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("ButtonCancel/Label", TextType.MyCardWnd_InitUILabelSetter03);
        uiLabelSetter.AddLabelPathAndTextType("ButtonOK/Label", TextType.MyCardWnd_InitUILabelSetter04);
        uiLabelSetter.SetUILabelText();
    }
    /// <summary>
    /// uiGrid의 경우, 그리드의 일부 객체와 prefab 객체 사이에 일정 거리 떨어질 경우
    /// 아이템을 그리드에서 이탈시키지 못하고 전혀 다른 곳에 구현시킨다. 문제를 해결하기 위해
    /// uigrid의 reposition이 마무리되면 그리드를 껐다 켜주어 문제가 생기지 않게끔 조치했다.
    /// </summary>
    private void ReActiveGrid()
    {
        if(uigrid == null)
        {
            return;
        }
        uigrid.gameObject.SetActive(false);
        uigrid.gameObject.SetActive(true);
    }
    /// <summary>
    /// Replaces the grid contents with the stored deck of theDeckItem, then sets the illustration,
    /// deckId and the name field. A null argument or a missing manager or sprite logs an error and
    /// leaves the grid untouched.
    /// </summary>
    public void Load(DeckItem theDeckItem)
    {
        if (userManager == null || theDeckItem == null || spriteIllustration == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        // Clearing the old children and the count first keeps a reload from adding on top of a
        // previous deck.
        ReserveDestroyFormChilds();
        InitCount();

        IDictionary<int, int> dictionary = userManager.Deck.GetTypes(userManager.MyAccount, theDeckItem.DeckId);
        if (dictionary == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        cardItems.Clear();
        foreach (KeyValuePair<int, int> kvp in dictionary)
        {
            // theDrag is false, so the count tween does not pulse once for every card while a
            // whole deck loads.
            AddChild(GetPrefab((int)PrefabType.MyCardItemSmall), (Identifier.Type)kvp.Key, kvp.Value, false);
        }

        // After sorting with SortHighMana, the name of the first card becomes the text that OK
        // later sends to DeckSender. An empty deck leaves the text empty.
        cardItems.Sort(CardItem.SortHighMana);
        stringbuilder.Length = 0;

        // 잘못된 데이터 예외처리. 카드가 0개일 때
        if(cardItems.Count > 0)
        {
            stringbuilder.Append(cardItems[0].TheCardName);
        }

        // Copies the atlas and sprite name from the list entry's illustration, or hides the sprite
        // when the entry has none.
        if(theDeckItem.SpriteIllurstration != null)
        {
            spriteIllustration.gameObject.SetActive(true);
            spriteIllustration.atlas = theDeckItem.SpriteIllurstration.atlas;
            spriteIllustration.spriteName = theDeckItem.SpriteIllurstration.spriteName;
        }
        else
        {
            spriteIllustration.gameObject.SetActive(false);
        }
        SetDeck(theDeckItem.DeckId);
    }

    /// <summary>
    /// Destroys the children of each tracked holder and then every child of the grid, which also
    /// removes the placeholder. The items list is emptied so later scans start fresh.
    /// </summary>
    private void ReserveDestroyFormChilds()
    {
        foreach (Transform item in items)
        {
            NGUITools.DestroyChildren(item);
        }
        NGUITools.DestroyChildren(uigrid.transform);
        items.Clear();
    }

    /// <summary>
    /// Each call creates a new Blank holder in the grid and places one card instance in it. The
    /// card is loaded with type and quantity, the quantity is added to the count, and the scroll
    /// and full states are refreshed. A None type returns before anything is created.
    /// </summary>
    public override void AddChild(GameObject prefab, Identifier.Type type, int quantity, bool theDrag = true)
    {
        if(type == Identifier.Type.None)
        {
            return;
        }

        if (uigrid == null || tweenScaleCount == null)
        {
            return;
        }
        if (prefab == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // The holder is tracked in items, and the card itself is its child. The loops in
        // OutOneQuantity and the other methods rely on this two-level layout.
        GameObject obj = AddItem();
        if (obj == null)
        {
            return;
        }
        items.Add(obj.transform);

        GameObject member = NGUITools.AddChild(obj, prefab);
        if (member == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // Offsets the card by -0.1 on z relative to its holder.
        member.transform.localPosition = new Vector3(0f, 0f, -0.1f);

        CardItem cardItem = member.GetComponent<CardItem>();
        if (cardItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        cardItem.Init();
        cardItem.Load(type, quantity);

        AddCount(quantity);
        cardItems.Add(cardItem);
        SetScrollView();

        if (theDrag)
        {
            // Only additions from a drag pulse the count label.
            tweenScaleCount.PlayForward();
        }

        uigrid.repositionNow = true;

        // Runs after the count has changed, so it can switch between the placeholder and the full
        // effect.
        SetDeckFullEffect();
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(member.transform);
    }

    /// <summary>
    /// Creates an empty Blank child of the grid, or returns null when the grid or the child is
    /// missing. Callers that use the result as the placeholder do not add it to items, so it does
    /// not count toward ScrollCount.
    /// </summary>
    private GameObject AddItem()
    {
        if (uigrid == null)
        {
            return null;
        }

        GameObject obj = NGUITools.AddChild(uigrid.gameObject, GetPrefab((int)PrefabType.Blank));
        if (obj == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(obj.transform);
        return obj;
    }

    /// <summary>
    /// At the cap, the effect is created once and the placeholder is destroyed. Below the cap, the
    /// effect is destroyed and a placeholder is added if there is none. For example, a count of 24
    /// shows the effect, and a drop to 23 removes it and adds a blank slot.
    /// </summary>
    private void SetDeckFullEffect()
    {
        if (effectManager == null || uigrid == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (IsMax())
        {
            if (effect == null)
            {
                effect = effectManager.Create(Effect.Type.UIMyCardDeckFull, transform, null, true, true);
                Destroy(blankItem);
            }
        }
        else
        {
            DestroyDeckFullEffect();
            if (blankItem == null)
            {
                blankItem = AddItem();
                uigrid.repositionNow = true;
            }
        }
    }

    /// <summary>
    /// Only the effect's object is destroyed here. The field keeps its reference, and the next null
    /// test in SetDeckFullEffect depends on Unity's comparison for destroyed objects.
    /// </summary>
    private void DestroyDeckFullEffect()
    {
        if (effect != null)
        {
            Destroy(effect.gameObject);
        }
    }

    /// <summary>
    /// Stores id and sets the name field from the first stored deck with that id. If no deck
    /// matches, the name field is left as it was.
    /// </summary>
    private void SetDeck(int id)
    {
        if (userManager == null)
        {
            return;
        }
        deckId = id;

        IList<DeckData> deckDatas = userManager.Deck.GetDatas(userManager.MyAccount);
        if (deckDatas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        foreach (DeckData deckData in deckDatas)
        {
            if (deckData.Id != deckId) { continue; }

            SetDeckName(deckData.Name);
            break;
        }
    }

    private void SetDeckName(string name)
    {
        if (inputDeckName == null)
        {
            return;
        }
        inputDeckName.value = name;
    }

    private void SetScrollView()
    {
        if (uiScrollView == null) {
            return;
        }
        if (items.Count >= ScrollCount)
        {
            uiScrollView.enabled = true;
        }
        else
        {
            uiScrollView.enabled = false;
        }
    }
    /// <summary>
    /// 만들더라도 초기화 해야하기 때문에 계속 하우스에 들어갈 때마다 불러와야한다.
    /// </summary>
    public bool CreateDeck()
    {
        if (userManager == null)
        {
            return false;
        }

        // The deck list is read each time, so the limit and the default name number reflect the
        // current count of decks.
        IList<DeckData> deckDatas = userManager.Deck.GetDatas(userManager.MyAccount);
        if (deckDatas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }

        // 덱은 10개 이상 만들수 없다
        if (deckDatas.Count >= 10)
        {
            return false;
        }

        if (blankItem != null)
        {
            Destroy(blankItem);
        }
        // The default name fills the localized template with the next deck number: with 3 stored
        // decks, the argument is 4. The same text stays in stringbuilder and is sent as the third
        // argument when OK is pressed, unless Load runs first.
        stringbuilder.Length = 0;
        DestroyDeckFullEffect();
        SetDeckName(stringbuilder.Append(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.DeckEditWnd_CreateDeck), deckDatas.Count + 1)).ToString());
        ReserveDestroyFormChilds();
        InitCount();
        // int.MaxValue marks an unsaved deck, and OnClick's OK uses it to call Make instead of
        // Renew.
        deckId = int.MaxValue;
        blankItem = AddItem();
        // Only the sprite name is cleared; the sprite's active state stays as Load left it.
        spriteIllustration.spriteName = string.Empty;
        return true;
    }

    /// <summary>
    /// Does nothing unless every widget and window it uses was found. Otherwise it dispatches on
    /// the button name, playing the click sound for each recognized button.
    /// </summary>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (myCardWnd == null || uigrid == null || inputDeckName == null || deckList == null || panelEtc == null || buttonEtc == null) { return; }

        // 취소
        if (buttonName.Equals(ButtonNameCancel))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
            myCardWnd.SetView(MyCardWnd.ViewType.CardListDefault);
        }
        // 확인
        else if (buttonName.Equals(ButtonNameOk))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
            // 만든
            if (deckId == int.MaxValue)
            {
                // A failed send returns at once. A new deck is made from the grid's children, the
                // current name and the stringbuilder text, while an existing deck is renewed by
                // deckId.
                if (!deckSender.Make(uigrid.transform, inputDeckName.value, stringbuilder.ToString()))
                {
                    return;
                }
            }
            // 수정한
            else if (!deckSender.Renew(uigrid.transform, deckId, inputDeckName.value, stringbuilder.ToString()))
            {
                return;
            }
        }
        // 이름 변경
        else if (buttonName.Equals(ButtonNameEdit))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
            // Focuses the name field and empties it so a new name can be typed.
            OnSelectInput();
        }
        // 지우기
        else if (buttonName.Equals(ButtonNameDelete))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
            // Deleting is handed to the deck list window.
            deckList.RemoveMessage();
        }
        // on/off
        else if (buttonName.Equals(ButtonNameEtc))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
            // The button takes the panel's current visibility and the panel takes the opposite, so
            // after each click exactly one of the two is shown.
            bool active = panelEtc.gameObject.activeInHierarchy;
            buttonEtc.gameObject.SetActive(active);
            panelEtc.gameObject.SetActive(!active);
        }
    }

    /// <summary>
    /// Each time the window is shown, the etc panel is closed, the button is restored, and the card
    /// panel's position and clip offset are reset to zero.
    /// </summary>
    protected override void OnShow()
    {
        if (panelEtc == null || buttonEtc == null || panelCards == null) {
            return;
        }

        panelEtc.gameObject.SetActive(false);
        buttonEtc.gameObject.SetActive(true);
        panelCards.transform.localPosition = Vector3.zero;
        panelCards.clipOffset = Vector2.zero;
    }

    protected override void OnHide()
    {
        if (uiScrollView == null) {
            return;
        }
        // Scrolling is reset and the full effect is removed when the window hides, and
        // SetDeckFullEffect creates the effect again when it is next needed.
        uiScrollView.ResetPosition();
        DestroyDeckFullEffect();
    }

    private void OnSelectInput()
    {
        inputDeckName.isSelected = true;
        inputDeckName.value = string.Empty;
    }

    private void OnSubmit()
    {
        inputDeckName.isSelected = false;
    }

    /// <summary>
    /// Passes every card under every tracked holder to the card list window's
    /// OutQuantityAndDestroy; holders without a CardItem child are skipped.
    /// </summary>
    public void ComputeOutCardList()
    {
        if (cardListWnd == null)
        {
            return;
        }
        
        foreach (Transform item in items)
        {
            foreach (Transform itemMember in item)
            {
                CardItem cardItem = itemMember.GetComponent<CardItem>();
                if (cardItem == null) { continue; }
                cardListWnd.OutQuantityAndDestroy(cardItem);
            }
        }
    }

    /// <summary>
    /// Removes one copy from the first entry of theType. When the quantity reaches zero, the entry
    /// is removed, and then the scroll and full states are refreshed. For example, 2 copies become
    /// 1, and 1 copy becomes 0 and the holder is destroyed.
    /// </summary>
    public override void OutOneQuantity(Identifier.Type theType)
    {
        if(theType == Identifier.Type.None)
        {
            return;
        }

        foreach (Transform item in items)
        {
            foreach (Transform itemMember in item)
            {
                CardItem cardItem = itemMember.GetComponent<CardItem>();
                if (cardItem == null) { continue; }

                if (cardItem.TheType != theType) { continue; }
                cardItem.OutOneQuantity();
                AddCount(-1);

                if(cardItem.GetQuantity() <= 0)
                {
                    CheckMyCardItemSmall(cardItem, item);
                }

                SetScrollView();
                SetDeckFullEffect();
                return;
            }
        }
        // Reached when no entry matches, and the count is still lowered by one.
        AddCount(-1);
    }

    /// <summary>
    /// Removes the entry only when its card carries MyCardItemSmall. In that case the card and its
    /// holder are destroyed, the holder is untracked, and the grid is asked to reposition.
    /// </summary>
    private void CheckMyCardItemSmall(CardItem cardItem, Transform theTransform)
    {
        if (uigrid == null) { return; }
        MyCardItemSmall small = cardItem.GetComponent<MyCardItemSmall>();
        if (small == null) { return; }

        Destroy(cardItem.gameObject);
        items.Remove(theTransform);
        Destroy(theTransform.gameObject);
        uigrid.repositionNow = true;
    }

    /// <summary>
    /// Adds one copy to an existing entry of theType and returns true. At the cap, for a None type,
    /// or when no entry of that type exists, it returns false and changes nothing.
    /// </summary>
    public override bool AddOneQuantity(Identifier.Type theType)
    {
        if (IsMax()) { return false; }
        if(theType == Identifier.Type.None) { return false; }

        foreach (Transform item in items)
        {
            foreach (Transform itemMember in item)
            {
                CardItem cardItem = itemMember.GetComponent<CardItem>();
                if (cardItem == null) { continue; }

                if (cardItem.TheType != theType) { continue; }
                cardItem.AddOneQuantity();
                // Once the entry reports IsTwoMore, the card list window blocks further copies of
                // this type.
                if (cardItem.IsTwoMore())
                {
                    cardListWnd.BlockCard(theType);
                }
                
                AddCount(1);
                tweenScaleCount.PlayForward();
                SetDeckFullEffect();
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Full means the inherited count is at least 24, the value shown by the max label.
    /// </summary>
    public override bool IsMax()
    {
        if (count >= 24)
        {
            return true;
        }
        return false;
    }

    public int GetCount()
    {
        return count;
    }
}
