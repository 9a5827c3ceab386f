/*
 * A popup that shows one ticket product, Silver or Gold, and lets the user buy it. OnInit finds
 * the labels, the buttons and both tab toggles, sets up its own ShopSender with this popup as
 * parent, writes the static labels and loads the ticket XML chosen by language. SetTicketInfo
 * looks up the product whose productId equals the ticket enum value, selects the matching tab and
 * fills in the quantity and price labels. Buy is shown only when the account holds no ticket. Buy
 * hands the product to ShopSender.DoByProduct, which skips the confirmation box, and then hides
 * the popup. Hiding clears both tabs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopTicketPopUpWnd : Wnd {
    const string LabelNameQuantity = "LabelQuantity";
    const string LabelNameDailyQuantity = "LabelDailyQuantity";

    const string LabelNameTotalQuantity = "LabelTotalQuantity";
    const string LabelNameMonth = "LabelMonth";
    const string LabelNameDate = "SpriteDailyFrame/Label";
    const string LabelNameWon = "ButtonBuy/LabelWon";

    const string ButtonNameNotBuy = "ButtonNotBuy";
    const string ButtonNameBuy = "ButtonBuy";
    const string ButtonNameTabSilver = "ButtonTabSilver";
    const string ButtonNameTabGold = "ButtonTabGold";
    const string ButtonNameClose = "ButtonClose";

    const string SpriteNameGoldFrame = "SpriteGoldFrame";

    /// <summary>
    /// Loaded by LoadXml during OnInit, and read by SetTicketInfo, so SetTicketInfo needs OnInit to
    /// have finished.
    /// </summary>
    XmlShop xml = null;
    AssetBundleLoader assetBundleLoader = null;
    UserManager userManager = null;

    UILabel labelQuantity = null;
    UILabel labelDailyQuantity = null;
    UILabel labelTotalQuantity = null;
    UILabel labelMonth = null;
    UILabel labelDate = null;
    UILabel labelWon = null;
    /// <summary>
    /// Not checked in OnInit. SetTicketInfo refuses to run while this is null.
    /// </summary>
    UISprite spriteGoldFrame = null;

    Transform buttonNotBuy = null;
    Transform buttonBuy = null;

    /// <summary>
    /// This popup's own ShopSender, set up in OnInit with the popup as its parent window.
    /// </summary>
    ShopSender shopSender = new ShopSender();
    /// <summary>
    /// The product last shown by SetTicketInfo, which the Buy button purchases.
    /// </summary>
    XmlShop.Product product;

    /// <summary>
    /// Holds one toggle each for Silver and Gold. OnHide and SetTicketInfo loop over both keys.
    /// </summary>
    private Dictionary<ShopTicketWnd.TicketName, UIToggle> toggles = new Dictionary<ShopTicketWnd.TicketName, UIToggle>();

    public override void SetType() {
        wndType = WndType.ShopTicketPopUp;
    }

    /// <summary>
    /// Each missing piece logs its own code (1 to 12) and returns early, which also skips
    /// shopSender.Init, the label setup and the XML load.
    /// </summary>
    protected override void OnInit() {
        assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
        if ( assetBundleLoader == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        labelQuantity = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameQuantity, transform);
        if ( labelQuantity == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        labelDailyQuantity = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameDailyQuantity, transform);
        if ( labelDailyQuantity == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        labelTotalQuantity = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameTotalQuantity, transform);
        if ( labelTotalQuantity == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        labelMonth = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameMonth, transform);
        if ( labelMonth == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        labelDate = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameDate, transform);
        if ( labelDate == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        labelWon = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameWon, transform);
        if ( labelWon == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if ( userManager == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }
        buttonNotBuy = transform.Find(ButtonNameNotBuy);
        if ( buttonNotBuy == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }
        buttonBuy = transform.Find(ButtonNameBuy);
        if (buttonBuy == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(10);
            return;
        }

        toggles.Clear();

        UIToggle button = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(ButtonNameTabSilver, transform);
        if ( button == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog(11);
            return;
        }
        toggles.Add(ShopTicketWnd.TicketName.Silver, button);

        button = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(ButtonNameTabGold, transform);
        if ( button == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog(12);
            return;
        }
        toggles.Add(ShopTicketWnd.TicketName.Gold, button);

        spriteGoldFrame = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameGoldFrame, transform);
        
        // The sender's messages and confirmations are tied to this popup.
        shopSender.Init(this);

        InitUILabelSetter();

        LoadXml();
    }

    /// <summary>
    /// Loads the _us asset for any language other than Korean and the _kr asset otherwise. These
    /// are the same paths ShopTicketWnd.XmlName returns, so the list and the popup read the same
    /// products.
    /// </summary>
    void LoadXml() {
        if ( assetBundleLoader == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (MonoSingleton<TextManager>.Instance.TheLanguageType != TextManager.LanguageType.Korean) {
            xml = assetBundleLoader.LoadXml<XmlShop>("x/s/xshopTicket_us");            
        } else {
            xml = assetBundleLoader.LoadXml<XmlShop>("x/s/xshopTicket_kr");
        }
    }

    /// <summary>
    /// Registers four static label paths with their text types and then writes their text in one
    /// pass.
    /// </summary>
    protected override void InitUILabelSetter() {
        LoadXml();
        uiLabelSetter.Init(transform);

        uiLabelSetter.AddLabelPathAndTextType("SpriteProductFrame/Label", TextType.ShopTicketPopUpWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("ButtonTabSilver/Label", TextType.ShopTicketWnd_AddChild01);
        uiLabelSetter.AddLabelPathAndTextType("ButtonTabGold/Label", TextType.ShopTicketPopUpWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType("ButtonNotBuy/Label", TextType.ShopTicketPopUpWnd_InitUILabelSetter04);

        uiLabelSetter.SetUILabelText();
    }

    public override void OnClick(string buttonName, GameObject theGameObject) {
        // The click sound plays for every button, including names that have no handler below.
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

        if ( buttonName.Equals(ShopTicketPopUpWnd.ButtonNameTabSilver) ) {
            // Tab clicks pass the TicketName value as the product id, because ticket product ids
            // equal the enum values.
            SetTicketInfo((int)ShopTicketWnd.TicketName.Silver);
        } else if ( buttonName.Equals(ShopTicketPopUpWnd.ButtonNameTabGold) ) {
            SetTicketInfo((int)ShopTicketWnd.TicketName.Gold);
        } else if ( buttonName.Equals(ShopTicketPopUpWnd.ButtonNameBuy) ) {
            if ( shopSender == null || product == null ) {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }

            // DoByProduct runs the checks and sends without asking for confirmation. The popup
            // hides whether or not the checks passed.
            shopSender.DoByProduct(product);
            Hide();
        } else if ( buttonName.Equals(ShopTicketPopUpWnd.ButtonNameClose) ) {
            Hide();
        }
    }

    protected override void OnHide() {
        // Covers every enum value from Silver up to but not including MAX, which is Silver and
        // Gold.
        for (ShopTicketWnd.TicketName name = ShopTicketWnd.TicketName.Silver; name < ShopTicketWnd.TicketName.MAX; ++name) {
            toggles[name].value = false;
        }
    }

    /// <summary>
    /// theProductId must be a TicketName value that has a toggle and a product in the XML.
    /// Otherwise the method logs and leaves the labels and the product field as they were, although
    /// product has already been reassigned by the Find above.
    /// </summary>
    public void SetTicketInfo(int theProductId) {
        product = xml.products.Find(x => x.productId == theProductId);

        if ( product == null || 
             labelQuantity == null || labelDailyQuantity == null || 
             labelTotalQuantity == null || labelMonth == null || 
             labelDate == null || labelWon == null || userManager == null ||
             toggles.ContainsKey((ShopTicketWnd.TicketName)theProductId) == false ||
             spriteGoldFrame == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Clears both tabs before selecting one, so only the requested tab shows as on.
        for (ShopTicketWnd.TicketName name = ShopTicketWnd.TicketName.Silver; name < ShopTicketWnd.TicketName.MAX; ++name) {
            toggles[name].Set(false);
        }

        toggles[(ShopTicketWnd.TicketName)theProductId].Set(true);

        labelQuantity.text = string.Format("{0:n0}", product.productQuantity);
        labelDailyQuantity.text = string.Format("{0:n0}", product.productDailyQuantity);
        // Total is period × daily amount + upfront amount. For example, 30 × 100 + 500 gives 3500.
        labelTotalQuantity.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopTicketWnd_AddChild03), (product.period * product.productDailyQuantity) + product.productQuantity);
        labelDate.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopTicketPopUpWnd_SetTicketInfo01), product.period);

        // A ProductID of 0 takes the buyable branch. Any other value shows the not-buy button and
        // a month count of 0.
        if (userManager.Ticket.ProductID(userManager.MyAccount) == 0) {
            labelMonth.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopTicketPopUpWnd_SetTicketInfo02), 1);
            if (MonoSingleton<TextManager>.Instance.TheLanguageType != TextManager.LanguageType.Korean) {
                // 영어는 0.01 곱해서 표기한다
                labelWon.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopTicketPopUpWnd_SetTicketInfo03), product.payQuantity * 0.01f);
            } else {
                // Korean shows payQuantity unscaled.
                labelWon.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopTicketPopUpWnd_SetTicketInfo03), product.payQuantity);
            }
            buttonBuy.gameObject.SetActive(true);
            buttonNotBuy.gameObject.SetActive(false);
        } else {
            labelMonth.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopTicketPopUpWnd_SetTicketInfo02), 0);
            buttonBuy.gameObject.SetActive(false);
            buttonNotBuy.gameObject.SetActive(true);
        }

        // The gold frame appears only for Gold. Any other id leaves it as it was.
        if (theProductId == (int)ShopTicketWnd.TicketName.Silver) {
            spriteGoldFrame.gameObject.SetActive(false);
        } else if (theProductId == (int)ShopTicketWnd.TicketName.Gold) {
            spriteGoldFrame.gameObject.SetActive(true);
        }
    }
}
