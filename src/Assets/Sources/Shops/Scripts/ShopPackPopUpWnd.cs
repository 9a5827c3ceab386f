/*
 * Confirmation popup for buying a card pack. The pack list calls SetPackInfo, which fills the
 * sprite and texts for the normal or premium pack and stores the product, and then shows this
 * window. Pressing OK sets the pack-open effect, sends the purchase through ShopSender and hides
 * the popup, while Cancel only hides it. OnInit caches the widgets, the PackOpenWnd found through
 * TopWnd, and the sender, stopping at the first missing piece.
 */
using System;
using UnityEngine;

public class ShopPackPopUpWnd : Wnd
{
    const string LabelNameNew = "LabelNew";
    const string LabelNameExplanation = "LabelExplanation";
    const string SpriteNameCardPack = "SpriteCardPack";
    const string ButtonNameOk = "ButtonOk";
    const string ButtonNameCancel = "ButtonCancel";

    const string SpriteNameShopCardPack01 = "ShopCardPack01";
    const string SpriteNameShopCardPackPremium01 = "ShopCardPackPremium01";

	UILabel      labelNew         = null;
    UILabel      labelExplanation = null;
    UISprite     spriteCardPack   = null;

    /// <summary>
    /// Found in OnInit. OK needs it to receive the pack sub type before the purchase is sent.
    /// </summary>
    PackOpenWnd       packOpenWnd = null;

    /// <summary>
    /// Null until SetPackInfo runs. While it is null, OK logs an error and does nothing.
    /// </summary>
    XmlShop.Product product = null;

    ShopSender shopSender = new ShopSender();

    public override void SetType()
    {
        wndType = WndType.ShopPackPopUp;
    }

    /// <summary>
    /// Each lookup returns early on failure, so a missing widget or window also skips
    /// shopSender.Init and the fixed label texts.
    /// </summary>
    protected override void OnInit()      
    {
        labelNew = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameNew, transform);
        if(labelNew == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        labelExplanation = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameExplanation, transform);
        if(labelExplanation == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        spriteCardPack = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameCardPack, transform);
        if(spriteCardPack == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        var topWnd =  MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if(topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        packOpenWnd = topWnd.Find(WndType.PackOpen) as PackOpenWnd;
        if(packOpenWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        shopSender.Init(this);

        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(this.transform);

        uiLabelSetter.AddLabelPathAndTextType("LabelTitle", TextType.MessageWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("ButtonCancel/Label", TextType.MyCardWnd_InitUILabelSetter03);
        uiLabelSetter.AddLabelPathAndTextType("ButtonOk/Label", TextType.MyCardWnd_InitUILabelSetter04);

        uiLabelSetter.SetUILabelText();
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        // The click sound plays for every button name, not only OK and Cancel.
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

        if(buttonName.Equals(ButtonNameOk))
        {
            if (shopSender == null || product == null || packOpenWnd == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }

            // The pack sub type goes to PackOpenWnd before DoByProduct is called with the stored
            // product, and the popup closes afterwards.
            packOpenWnd.SetEffectType(product.productSubType);
            shopSender.DoByProduct(product);
            Hide();
        }
        else if(buttonName.Equals(ButtonNameCancel))
        {
            Hide();
        }
    }

    /// <summary>
    /// The explanation text receives productQuantity and payQuantity as format arguments 0 and 1. A
    /// sub type matching neither pack type leaves the sprite and texts from the previous call, but
    /// still becomes the stored product.
    /// </summary>
    public void SetPackInfo(XmlShop.Product theProduct)
    {
        if (theProduct.productSubType == (int)PackOpenWnd.PackType.PackNormal)
        {
            spriteCardPack.spriteName = SpriteNameShopCardPack01;
            labelExplanation.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopPackPopUpWnd_SetPackInfo03), theProduct.productQuantity, theProduct.payQuantity);
            labelNew.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopPackPopUpWnd_SetPackInfo04);
        }
        else if(theProduct.productSubType == (int)PackOpenWnd.PackType.PackPremium)
        {
            spriteCardPack.spriteName = SpriteNameShopCardPackPremium01;
            labelExplanation.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopPackPopUpWnd_SetPackInfo01), theProduct.productQuantity, theProduct.payQuantity);
            labelNew.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopPackPopUpWnd_SetPackInfo02);
        }

        product = theProduct;
    }
}
