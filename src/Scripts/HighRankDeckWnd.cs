/*
 * Pages through the cards of one stored deck in a fixed set of slots and forwards card clicks to
 * its listeners. Add stores deck data per account, and AddCardInfos flattens one account's deck
 * into cardInfos, merging copies of a card type into one entry with a count, then sorting the
 * list. OnShow works out the last page from the card and slot counts. UpdatePage clamps the page
 * and toggles the arrows, and Load rebuilds that page's card prefabs in the slots. A click on a
 * card raises OnClickEvent, and hiding this window also hides the HighRankDeckShowBig child
 * window.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Protocol;

public class HighRankDeckWnd : CardItemGrid
{
    public delegate void DelegateHandler(GameObject theGameObject);

    const string ButtonNameClose      = "ButtonClose";
    const string ButtonNameArrowLeft  = "ButtonArrowLeft";
    const string ButtonNameArrowRight = "ButtonArrowRight";

    const string GameObjectNameItems = "Items";
    const string ButtonNameItem      = "CardItem(Clone)";
    const string LabelNameNickName   = "LabelNickName";

    /// <summary>
    /// Scale applied to each card instance placed in a slot, shrinking it to 35% of the prefab's
    /// size.
    /// </summary>
    const float ReduceRate = 0.35f;

    /**********************************************************/
    /*                     Enum Prefab                        */
    /**********************************************************/
    private enum Prefab
    {
        CardItem,
    }

    /**********************************************************/
    /*                     event                              */
    /**********************************************************/
    public event DelegateHandler OnClickEvent;

    /**********************************************************/
    /*                     Attributes                         */
    /**********************************************************/

    Dictionary<int, DeckData> highRankDeckData = new Dictionary<int, DeckData>();    
    /// <summary>
    /// The current account's cards, one entry per card type with its quantity; rebuilt by
    /// AddCardInfos and read by SetView and Load.
    /// </summary>
    List<MyCardInfo>    cardInfos    = new List<MyCardInfo>();

    /// <summary>
    /// Zero-based index of the last page, set by SetView; page is always clamped to 0..maxPage by
    /// UpdatePage.
    /// </summary>
    int                 maxPage;
    int                 page;
    
    UIButton            buttonLeft;
    UIButton            buttonRight;
    
    CardInfoManager     cardInfoManager = null;

    UserManager userManager;
    UILabel labelNickName;

    public override void SetType()
    {
        wndType = WndType.HighRankDeck;
    }

    protected override void OnInit()
    {       
        buttonLeft  = UtilManager.Instance.GetChild<UIButton>(ButtonNameArrowLeft,  transform);
        buttonRight = UtilManager.Instance.GetChild<UIButton>(ButtonNameArrowRight, transform);

        cardInfoManager = UtilManager.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        if(cardInfoManager == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        userManager = UtilManager.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        labelNickName = UtilManager.Instance.GetChild<UILabel>(LabelNameNickName, transform);
        if(labelNickName == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }
        
        // Slots are collected first; the clears leave no cards or decks until Add is called.
        AddItems();
        cardInfos.Clear();
        highRankDeckData.Clear();
    }

    private void AddItems()
    {
        // Each direct child of "Items" becomes one slot, so the number of children sets how many
        // cards fit on a page.
        items.Clear();

        Transform transformHighRankDeckWnd = transform.FindChild(GameObjectNameItems);

        if (transformHighRankDeckWnd == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }
        foreach (Transform child in transformHighRankDeckWnd)
        {
            items.Add(child);
        }
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (buttonName.Equals(ButtonNameClose))
        {
            SoundManager.Instance.Play(Sound.Type.CommonClick);
            Hide();
        }
        else if (buttonName.Equals(ButtonNameArrowLeft))
        {
            SoundManager.Instance.Play(Sound.Type.BookPage);
            // UpdatePage clamps the value, so pressing an arrow at either end keeps the page at 0
            // or maxPage.
            UpdatePage(page - 1);            
        }
        else if (buttonName.Equals(ButtonNameArrowRight))
        {
            SoundManager.Instance.Play(Sound.Type.BookPage);
            UpdatePage(page + 1);
        }
        else if (buttonName.Equals(ButtonNameItem))
        {
            SoundManager.Instance.Play(Sound.Type.MyCardInCard);
            // Subscribers such as HighRankDeckShowBigWnd.OnClickShow receive the clicked card
            // object.
            OnClickEvent(theGameObject);            
        }
    }

    private void UpdatePage(int thePage)
    {
        if (thePage < 0)
        {
            thePage = 0;
        }
        else if (thePage > maxPage)
        {
            thePage = maxPage;
        }
        page = thePage;
        buttonLeft.gameObject.SetActive(true);
        buttonRight.gameObject.SetActive(true);
        // On the first page the left arrow is hidden; otherwise, on the last page the right arrow
        // is hidden.
        if (page == 0)
        {
            buttonLeft.gameObject.SetActive(false);
        }
        else if (page == maxPage)
        {
            buttonRight.gameObject.SetActive(false);
        }
        Load();

    }   

    private void Load()
    {
        // Every slot is emptied before refilling, so cards from the previous page never remain.
        ReserveDestroyFormChilds();
        // Example: with 8 slots, page 2 starts at card 16; slots past the end of cardInfos stay
        // empty.
        int startIndex = page * items.Count;
        int range      = cardInfos.Count;

        for (int i = 0; i < items.Count; ++i)
        {
            if (i + startIndex < range)
            {
                AddChild(GetPrefab((int)Prefab.CardItem), cardInfos[i + startIndex].TheType, cardInfos[i + startIndex].Quantity, items[i].gameObject);
            }
        }
    }

    private void ReserveDestroyFormChilds()
    {
        foreach (Transform child in items)
        {
            NGUITools.DestroyChildren(child);
        }
    }

    private void AddChild(GameObject prefab, Identifier.Type type, int quantity, GameObject parent)
    {
        // A None type means an empty slot and returns silently, without logging.
        if(type == Identifier.Type.None)
        {
            return;
        }

        if(prefab == null || parent == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        GameObject gameObject = NGUITools.AddChild(parent, prefab);

        if(gameObject == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }
        // Instantiated copies are named "CardItem(Clone)", which is the name OnClick matches to
        // raise OnClickEvent.
        gameObject.AddComponent<ButtonClicker>();

        CardItem item = gameObject.GetComponent<CardItem>();

        if (item == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }
        item.Init();
        item.Load(type, quantity);
        // Vector2.one converts to a Vector3 with z 0, so the scale becomes (0.35, 0.35, 0).
        item.transform.localScale = Vector2.one * ReduceRate;
        UtilManager.Instance.SetFontAndAtlas(gameObject.transform);
    }

    protected override void OnShow()
    {
        // Every show starts at the first page.
        SetView(0);
    }

    private void SetView(int thePage)
    {
        // With no cards it returns before the page, arrows or slots are touched.
        if (cardInfos.Count == 0)
        {
            return;
        }
        // Example with 8 slots: 16 cards give 16 / 8 = 2, and because 16 is an exact multiple this
        // drops to 1, so there are pages 0 and 1; 17 cards keep maxPage at 2.
        maxPage = cardInfos.Count / items.Count;
        if (maxPage > 0 && cardInfos.Count % items.Count == 0)
        {
            maxPage -= 1;
        }        
        UpdatePage(thePage);
    }

    public void SetNickName(string nickName)
    {
        if(labelNickName == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }
        // The localized format string receives the nickname as its first argument.
        labelNickName.text = string.Format(TextManager.Instance.GetValue(TextType.HighRankDeckWnd_SetNickName01), nickName);
    }

    public bool CheckDeckData(int account)
    {
        if (highRankDeckData.ContainsKey(account))
        {
            return true;
        }
        return false;
    }

    public void AddCardInfos(int account)
    {
        // Precondition: Add must already have stored a deck for this account.
        if (userManager == null || cardInfoManager == null || !highRankDeckData.ContainsKey(account))
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // Cleared first so the list holds only this account's cards.
        cardInfos.Clear();                        
        IList<CardData> datas = highRankDeckData[account].GetDatas();
        
        foreach (CardData data in datas)
        {                        
            Ability ability = cardInfoManager.GetAbility((Identifier.Type)data.Type);
            
            if(ability == null)
            {
                CLog.Instance.ErrorLog(2);
                // Processing stops at the first card type without an ability or identifier;
                // entries built so far stay in the list, unsorted.
                return;
            }
            Identifier identifier = cardInfoManager.GetIdentifier((Identifier.Type)data.Type);

            if(identifier == null)
            {
                CLog.Instance.ErrorLog(3);
                return;
            }            
            // Copies of a card type merge into one entry; for example, three cards of one type
            // give a single entry with quantity 3 that holds the last Id seen.
            MyCardInfo cardInfo = cardInfos.Find(x => (int)x.TheType == data.Type);

            if (cardInfo == null)
            {                
                cardInfos.Add(new MyCardInfo(identifier, data.Id, ability, 1));
            }
            else
            {                               
                cardInfo.UpdateId(data.Id);
                cardInfo.AddQuantity();
            }
        }
        // The sort runs only once every card has been merged.
        cardInfos.Sort(CardInfo.SortLowMana);    
    }

    public bool Add(int theAccount, int theId, string theName, IList<CardData> theCardDatas)
    {
        // When the account already has a deck and Set accepts the new data, the stored deck is
        // overwritten in place and the card list is rebuilt.
        if (highRankDeckData.ContainsKey(theAccount) && highRankDeckData[theAccount].Set(theId, theName, theCardDatas))
        {
            AddCardInfos(theAccount);
            return true;
        }
        DeckData temp = new DeckData();

        // When Set rejects the data, nothing is stored and false is returned.
        if (!temp.Set(theId, theName, theCardDatas))
        {
            return false;
        }
        highRankDeckData.Add(theAccount, temp);
        AddCardInfos(theAccount);
        return true;
    }

    protected override void OnHide()
    {
        // The enlarged-card child window closes together with this one.
        HideChild(WndType.HighRankDeckShowBig);
    }
}
