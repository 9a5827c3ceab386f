/*
 * Screen for the rotation card shop. OnInit finds the currency, busy and enlarged-view windows and
 * then initialises the midnight timer and the item setter. OnShow rebuilds the three card slots,
 * clears the lobby "new" badge and refreshes the currency displays. Clicking a slot's buy button
 * stores that card in cardItem and opens an OK/Cancel message. Confirming hands the card to
 * BuyRotationCard, and both confirm and cancel clear cardItem.
 */
using UnityEngine;

public class RotationShopWnd : Wnd
{
    #region Constant
    private const string ButtonNameBack = "ButtonBack";
    private const string LabelNameTimer = "Panel/LabelTimer";

    // card5
    private const string ButtonNameRotationButtonItem = "RotationButtonItem";
    /// <summary>
    /// Name Unity gives an instantiated card prefab. Clicking such an object opens the enlarged
    /// view.
    /// </summary>
    private const string GameObjectNameCardItem = "CardItemRotation(Clone)";
    #endregion

    private StageManager stageManager;

    private PlayerGoldWnd playerGoldWnd;
    private PlayerGemWnd playerGemWnd;
    private PlayerFragmentWnd playerFragmentWnd;
    private Effect effectShopNPC;
    private BusyWnd busyWnd;

    private LabelTimer labelTimer = new LabelTimer();   
    private RotationItemSetter rotationItemSetter = new RotationItemSetter();

    /// <summary>
    /// The card chosen by the last buy click. It is held until the message is confirmed or
    /// cancelled.
    /// </summary>
    private RotationCardItem cardItem;

    private RotationShopShowBigWnd ShowBigWnd;

    public delegate void DelegateHandler(GameObject theGameObject);
    /// <summary>
    /// RotationShopShowBigWnd subscribes to this so that clicking a card shows it enlarged.
    /// </summary>
    public event DelegateHandler OnClickEvent;

    private enum MessageActionType
    {
        Buy,
    }

    public override void SetType()
    {
        wndType = WndType.RotationShop;
    }

    protected override void OnInit()
    {
        // Both this name and ButtonNameBack are handled as the back action in OnClick.
        backButtonName = "backButton";

        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");

        if (stageManager == null)
        {
            // stageManager == null
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        playerGoldWnd = FindChild(WndType.PlayerGold) as PlayerGoldWnd;
        if (playerGoldWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        playerGemWnd = FindChild(WndType.PlayerGem) as PlayerGemWnd;
        if (playerGemWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        playerFragmentWnd = FindChild(WndType.PlayerFragment) as PlayerFragmentWnd;
        if (playerFragmentWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }

        busyWnd = topWnd.FindChild(WndType.Busy) as BusyWnd;
        if (busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(10);
            return;
        }

        ShowBigWnd = FindChild(WndType.RotationShopShowBig) as RotationShopShowBigWnd;
        if (ShowBigWnd == null)
        {
            //ShowBigWnd == null
            MonoSingleton<CLog>.Instance.ErrorLog(11);
            return;
        }

        // These run only if every lookup above succeeded. Otherwise the timer and item setter stay
        // uninitialised.
        labelTimer.Init(LabelNameTimer, transform);
        rotationItemSetter.Init(transform);

        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("LabelShop", TextType.ShopWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("Panel/LabelRotation", TextType.RotationShopWnd_InitUILabel01);
        uiLabelSetter.AddLabelPathAndTextType("Panel/LabelChange", TextType.RotationShopWnd_InitUILabel02);
        uiLabelSetter.AddLabelPathAndTextType("Panel/LabelOnce", TextType.RotationShopWnd_InitUILabel03);
        uiLabelSetter.SetUILabelText();
    }

    protected override void OnUpdate()
    {
        if (labelTimer == null || rotationItemSetter == null)
        {
            return;
        }

        labelTimer.OnUpdate();
    }

    #region Click
    /// <summary>
    /// For back, the order of checks matters: while busy, the click is ignored. An open enlarged
    /// view is closed first, then an open message. Only when none of these are open does the screen
    /// change to the lobby.
    /// </summary>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (buttonName.Equals(ButtonNameBack) || buttonName.Equals(backButtonName))
        {         
            if (busyWnd != null && busyWnd.IsShow())
            {
                return;
            }
            else if (ShowBigWnd.IsShow())
            {
                MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardOutCard, 0);
                ShowBigWnd.TweenPlayReverse();
                return;
            }

            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

            if (messageWnd != null && messageWnd.IsShow())
            {
                messageWnd.Hide();
                return;
            }
            Change(wndType, WndType.Lobby);
        }

        if (buttonName.Equals(ButtonNameRotationButtonItem))
        {
            if (theGameObject.transform.parent == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(1);
                return;
            }

            // The clicked button and the card are siblings under one slot, so the card is found
            // through the button's parent.
            cardItem = theGameObject.transform.parent.GetComponentInChildren<RotationCardItem>();

            if (cardItem == null)
            {
                //cardItem == null
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
            // The message text is chosen by rarity offset. For example, rarity 1 uses
            // RotationShopWnd_OnClick01, and rarity 2 uses the next text type.
            Message(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.RotationShopWnd_OnClick01 + (int)cardItem.TheRarity - 1), cardItem.TheCardName), MessageWnd.Type.OkCancel, this, MessageActionType.Buy);
        }

        if (buttonName.Equals(GameObjectNameCardItem))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardInCard, 0);
            OnClickEvent(theGameObject);
        }
    }
    #endregion

    #region MessageAction
    public override void MessageAction(object actionType)
    {
        // Only Buy is handled. Any other value falls through the switch and does nothing.
        MessageActionType type = (MessageActionType)actionType;

        switch (type)
        {
            case MessageActionType.Buy:
                if (rotationItemSetter == null || cardItem == null)
                {
                    //rotationItemSetter == null || cardItem == null
                    MonoSingleton<CLog>.Instance.ErrorLog();
                    return;
                }
                rotationItemSetter.BuyRotationCard(cardItem);
                // Cleared so that a later confirmation cannot resend the same card without a new
                // click.
                cardItem = null;
                break;
        }
    }

    public override void MessageActionCancel(object actionType)
    {
        MessageActionType type = (MessageActionType)actionType;

        switch (type)
        {
            case MessageActionType.Buy:
                if (rotationItemSetter == null || cardItem == null)
                {
                    //rotationItemSetter == null || cardItem == null
                    MonoSingleton<CLog>.Instance.ErrorLog();
                    return;
                }
                cardItem = null;
                break;
        }
    }
    #endregion

    protected override void OnShow()
    {
        if (playerGoldWnd == null || playerGemWnd == null)
        {
            //playerGoldWnd == null || playerGemWnd == null
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Creates the shop NPC effect only on the first showing. Later showings reuse it.
        CreateShopNPC();

        // Opening the shop marks it as seen, which hides the lobby badge and saves that state.
        rotationItemSetter.ActiveRotationShopNew(false);
        // Uses prefab slot 0 as the card template for all three slots.
        rotationItemSetter.SetRotationItems(GetPrefab(0));

        playerGoldWnd.SetGold();
        playerGemWnd.SetGem();
        playerFragmentWnd.SetFragment();

        MonoSingleton<GA>.Instance.LogScreen("RotationShop");
    }

    private void CreateShopNPC()
    {
        if (effectShopNPC == null)
        {
            EffectManager effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>();
            if (effectManager == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }
            effectShopNPC = effectManager.Create(Effect.Type.UIShopNPC, transform);
        }
    }

    public void CheckRotationShopNew()
    {
        if (rotationItemSetter == null)
        {
            return;
        }

        rotationItemSetter.CheckRotationShopNew();
    }

    public void SetRotationNew(bool active)
    {
        if (rotationItemSetter == null)
        {
            return;
        }

        // Always marks the shop as unseen, which turns the lobby badge on and saves the state.
        rotationItemSetter.ActiveRotationShopNew(true);
    }
}
