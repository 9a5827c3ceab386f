/*
 * Confirmation window for selling a card, opened as a child of MyCardShowBigWnd. OnInit subscribes
 * OnClickShow to the parent's click event; a click copies the card into the card panel at reduced
 * scale, stores its type and shows Yes and No. Yes gathers the player's card ids of that type,
 * picks the smallest not in any deck and sends a card-delete request with it. CardSell, given the
 * result message, plays the dissolve effect, shows the gold total and swaps Yes and No for OK and
 * Shop. The buttons close windows, tell the parent whether the card was deleted, or switch to the
 * shop.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 카드 판매창.
/// </summary>
public class MyCardSellWnd : Wnd
{
    private const string ButtonNameNo = "ButtonNo";
    private const string ButtonNameYes = "ButtonYes";
    private const string ButtonNameOk = "ButtonOk";
    private const string ButtonNameShop = "ButtonShop";
    private const string SpriteNameGold = "SpriteGold";
    private const string LabelNameMessage = "LabelMessage";
    private const string LabelNameGold = "LabelGold";
    private const string PanelNameCard = "PanelCard";
    /// <summary>
    /// Scale of the card copy in the card panel, 0.38 of the original.
    /// </summary>
    private const float ReduceRate = 0.38f;

    /// <summary>
    /// Type of the card last shown, set by OnClickShow and read by AddCardIds.
    /// </summary>
    private Identifier.Type type;
    /// <summary>
    /// Card id chosen for deletion; SetIdNotInDeck resets it to 0, which means none was found.
    /// </summary>
    private int id;
    private UILabel labelMessage;
    private UILabel labelGold;
    private UIPanel panelCard;

    private UserManager userManager;
    private SendActionManager sendActionManager;
    private EffectManager effectManager;
    private StageManager stageManager;
    private Effect effect;

    /// <summary>
    /// Reused between attempts and cleared at the start of each.
    /// </summary>
    private List<int> cardIds = new List<int>();

    #region 부모 클래스 구현
    public override void SetType()
    {
        wndType = WndType.MyCardSell;
    }

    /// <summary>
    /// Stops at the first missing manager, panel or parent, so the click subscription and the later
    /// lookups happen only if all earlier ones succeeded.
    /// </summary>
    protected override void OnInit()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        // The named children used below are searched under this first UIPanel in the hierarchy.
        UIPanel panel = transform.GetComponentInChildren<UIPanel>();
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
        panelCard = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelNameCard, panel.transform);

        MyCardShowBigWnd myCardShowBigWnd = parentWnd as MyCardShowBigWnd;
        if (myCardShowBigWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
        // Without this subscription the window is never shown by a card click.
        myCardShowBigWnd.OnClickEvent += OnClickShow;

        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if (stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        labelMessage = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameMessage, panel.transform);
        labelGold = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameGold, panel.transform);
    }

    private void OnClickShow(GameObject theGameObject)
    {
        if (theGameObject == null || panelCard == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Removes the previous copy so the panel holds one card at a time.
        if (panelCard.transform.childCount != 0)
        {
            NGUITools.DestroyChildren(panelCard.transform);
        }
        // AddChild creates a copy of the clicked object under the card panel.
        GameObject child = NGUITools.AddChild(panelCard.gameObject, theGameObject);
        if (child == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        child.transform.localScale = Vector3.one * ReduceRate;

        // The type is read from the clicked object, not from the copy.
        CardItem cardItem = theGameObject.GetComponent<CardItem>();
        if (cardItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        type = cardItem.TheType;
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(child.transform);

        Show();
    }

    private void SetLabel(string message)
    {
        if (labelMessage == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        labelMessage.text = message;
    }

    /// <summary>
    /// Every show resets the buttons to the confirmation state.
    /// </summary>
    protected override void OnShow()
    {
        SetActiveObject(ButtonNameYes, true);
        SetActiveObject(ButtonNameNo, true);
        SetActiveObject(ButtonNameOk, false);
        SetActiveObject(ButtonNameShop, false);
        SetActiveObject(SpriteNameGold, false);
        SetActiveObject(LabelNameGold, false);
    }

    /// <summary>
    /// Looks the named object up under the first child UIPanel on each call and toggles it.
    /// </summary>
    private void SetActiveObject(string name, bool active)
    {
        UIPanel panel = transform.GetComponentInChildren<UIPanel>();
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        Transform child = panel.transform.FindChild(name);
        if (child == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        child.gameObject.SetActive(active);
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

        if (buttonName.Equals(ButtonNameNo))
        {
            // false tells the parent the card was kept; only this window is hidden.
            UpdateParentCardItem(false);
            Hide();
        }
        else if (buttonName.Equals(ButtonNameYes))
        {
            CheckSendCardDelete();
        }
        else if (buttonName.Equals(ButtonNameOk))
        {
            // true tells the parent the card was deleted, then both the parent and this window
            // close.
            UpdateParentCardItem(true);
            parentWnd.Hide();
            Hide();
        }
        else if (buttonName.Equals(ButtonNameShop))
        {
            // The dissolve effect is destroyed before switching windows.
            if (effect != null)
            {
                Destroy(effect.gameObject);
            }
            // 내 카드 창을 닫고 상점을 연다. (이 창의 형제가 아니라 TopWnd의 자식끼리 바꾼다)
            TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
            if (topWnd == null || topWnd.FindChild(WndType.MyCard) == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }
            topWnd.FindChild(WndType.MyCard).Change(WndType.MyCard, WndType.Shop);
        }
    }

    protected override void OnHide()
    {
        if (effect != null)
        {
            Destroy(effect.gameObject);
        }

        base.OnHide();
    }

    private void UpdateParentCardItem(bool delete)
    {
        if (parentWnd == null)
        {
            return;
        }

        MyCardShowBigWnd myCardShowBigWnd = parentWnd as MyCardShowBigWnd;
        if (myCardShowBigWnd == null)
        {
            return;
        }

        myCardShowBigWnd.UpdateCardItem(delete);
    }
    #endregion 부모 클래스 구현

    #region 판매
    /// <summary>
    /// AddCardIds must run first because SetIdNotInDeck chooses from the ids it collects; if either
    /// fails, no request is sent.
    /// </summary>
    private void CheckSendCardDelete()
    {
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        

        if (!AddCardIds())
        {
            return;
        }

        if (!SetIdNotInDeck())
        {
            return;
        }

        sendActionManager.AddArgument(id);
        sendActionManager.Do(ClientPacketID.ClientCardDelete);
    }

    private bool AddCardIds()
    {
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return false;
        }

        IList<CardData> datas = userManager.Card.GetDatas(userManager.MyAccount);
        if (datas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return false;
        }

        cardIds.Clear();

        // CardData.Type is stored as an int and compared with the enum value.
        foreach (CardData carddata in datas)
        {
            if ((int)type != carddata.Type)
            {
                continue;
            }
            cardIds.Add(carddata.Id);
        }

        if (cardIds.Count == 0)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Picks the smallest id whose card is in no deck: ids 12, 7 and 9 with 7 in a deck give 9. An
    /// id of 0 after the loop means every copy is in a deck.
    /// </summary>
    private bool SetIdNotInDeck()
    {
        id = 0;
        string deckName = string.Empty;

        foreach (int cardId in cardIds)
        {
            deckName = userManager.Deck.Find(userManager.MyAccount, cardId);
            // A non-empty deck name means the card is in that deck and cannot be chosen.
            if (!string.IsNullOrEmpty(deckName))
            {
                continue;
            }
            
            if (id == 0)
            {
                id = cardId;
            }
            else if (id > cardId)
            {
                id = cardId;
            }
        }

        if (id == 0)
        {
            // The message shows the deck name found for the last id checked.
            SetLabel(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.MyCardSellWnd_CheckSendCardDelete01), deckName));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns silently if the gold label, user manager or player is missing, leaving the
    /// confirmation buttons shown.
    /// </summary>
    public void CardSell(string message)
    {
        if (labelGold == null || userManager == null || userManager.Player == null)
        {
            return;
        }

        CreateEffect();

        SetLabel(message);
        // Shows the player's current gold as read from player data.
        labelGold.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.MyCardSellWnd_CardSell), userManager.Player.GetGold(userManager.MyAccount));
        SetActiveObject(ButtonNameYes, false);
        SetActiveObject(ButtonNameNo, false);
        SetActiveObject(ButtonNameOk, true);
        SetActiveObject(ButtonNameShop, true);
        SetActiveObject(SpriteNameGold, true);
        SetActiveObject(LabelNameGold, true);
        SetTweenAlpha(SpriteNameGold);
    }

    private void CreateEffect()
    {
        if (effectManager == null || panelCard == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // The effect is created on the card copy, then the copy is destroyed; if creation fails
        // the copy stays.
        CardItem cardItem = panelCard.GetComponentInChildren<CardItem>();
        if (cardItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // Any earlier effect is destroyed so only one exists at a time.
        if (effect != null)
        {
            Destroy(effect.gameObject);
        }
        effect = effectManager.Create(Effect.Type.UIMyCardResolve, cardItem.transform, null, true, true);
        if (effect == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        Destroy(cardItem.gameObject);
    }

    private void SetTweenAlpha(string name)
    {
        if (panelCard == null)
        {
            return;
        }
        // The TweenAlpha is searched under the card panel's parent and restarted so it fades in
        // again on every sale.
        TweenAlpha tweenAlpha = MonoSingleton<UtilManager>.Instance.GetChild<TweenAlpha>(name, panelCard.transform.parent);
        if (tweenAlpha == null)
        {
            return;
        }
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();
    }
    #endregion 판매
}
