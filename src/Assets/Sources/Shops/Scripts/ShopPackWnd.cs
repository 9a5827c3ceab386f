/*
 * Shop window that lists products from an XML file as items in an NGUI grid. Each OnShow clears
 * the grid and loads the XmlShop named by XmlName. Load then adds one item per product still under
 * its purchase limit and repositions the grid. AddChild fills each item's currency icon or cash
 * label, quantity, price and sprite through the shared ShopLabelAndSpriteSetter, then calls the
 * overridable SetItem. Clicking an item looks up its product by id and opens the ShopPackPopUpWnd;
 * subclasses change the data file, prefix, texts, item setup and popup through the virtual
 * methods.
 */
using System;
using UnityEngine;

public class ShopPackWnd : Wnd
{
    protected const string SpriteNameGold = "CommonGold";
    protected const string SpriteNameGem  = "CommonGem";

    protected const string GameObjectNameSpriteIcon   = "SpriteIcon";   
    protected const string GameObjectNameSpriteItem   = "SpriteItem";
    protected const string GameObjectNameSpriteCircle = "SpriteCircle";
    protected const string GameObjectNameLabelPrice   = "LabelPrice";   
    protected const string GameObjectNameLabelItem    = "LabelItem";
    protected const string GameObjectNameLabelWon     = "LabelWon";
    protected const string GameObjectNameLabelBonus   = "LabelBonus";

    /// <summary>
    /// Button name matched in OnClick to recognise a clicked shop item.
    /// </summary>
    protected const string ButtonNameItem = "ShopItem(Clone)";

    private const string LabelNameNewCard = "LabelNewCard";

    protected UIGrid                uiGrid                   = null;
    protected ShopLabelAndSpriteSetter shopLabelAndSpriteSetter = null;
    /// <summary>
    /// Replaced on every OnShow by LoadXml. OnClick searches its products, and ShopLeaderWnd passes
    /// it to its sender.
    /// </summary>
    protected XmlShop               xml                      = null;
    protected AssetBundleLoader assetBundleLoader = null;

    protected UserManager userManager = null;

    ShopPackPopUpWnd packPopUpWnd = null;

    public enum MessageActionType
    {
        Buy,
    }

    /// <summary>
    /// Index 0 of the prefabs, passed to GetPrefab in GetShopItemPrefab.
    /// </summary>
    private enum ChildType
    {
        ShopItemPrefab = 0,
    }

    public override void SetType()
    {
        wndType = WndType.ShopPack;
    }

    /// <summary>
    /// Lookups run in order and return at the first failure, so InitPopUp runs only when all of
    /// them succeed. The setter is found among the parent's children rather than this window's own.
    /// </summary>
    protected override void OnInit()
    {
        uiGrid = transform.GetComponentInChildren<UIGrid>();
        if (uiGrid == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        shopLabelAndSpriteSetter = transform.parent.GetComponentInChildren<ShopLabelAndSpriteSetter>();
        if (shopLabelAndSpriteSetter == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // Init caches the atlas and card managers that the setter's sprite methods need.
        shopLabelAndSpriteSetter.Init();

        assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
        if (assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        InitPopUp();
    }

    protected virtual void InitPopUp()
    {
        packPopUpWnd = FindChild(WndType.ShopPackPopUp) as ShopPackPopUpWnd;
        if (packPopUpWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    protected virtual string XmlName()
    {
        return "x/s/xshoppack";
    }

    protected virtual string PrefixName()
    {
        return "ShopCardPack";
    }

    protected virtual TextType QuantityTextType()
    {
        return TextType.ShopPackWnd_AddChild;
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        if (buttonName.Equals(ButtonNameItem))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

            var item = gameObject.GetComponent<ShopItem>();
            if (item == null || packPopUpWnd == null)
            {
                return;
            }

            // The item keeps only the product id, so the product is looked up again in the
            // currently loaded list. An id that is not found there is logged.
            var product = xml.products.Find((XmlShop.Product x) => { return x.productId == item.ProductId; });
            if (product == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }

            packPopUpWnd.SetPackInfo(product);
            packPopUpWnd.Show();
        }
    }

    /// <summary>
    /// Builds one grid item for a product. Order matters: the generic labels and sprite are written
    /// first, and SetItem may then overwrite them per window type. SetPosition afterwards lays out
    /// the price against the visible icon or label.
    /// </summary>
    protected virtual void AddChild(XmlShop.Product product)
    {
        if (uiGrid == null || shopLabelAndSpriteSetter == null)
        {
            return;
        }

        var addChild = NGUITools.AddChild(uiGrid.gameObject, GetShopItemPrefab());
        if (addChild == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        var item = addChild.GetComponent<ShopItem>();
        if (item == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        item.ProductId = product.productId;

        // Names the widget that SetPosition aligns with the price. A payType outside Gold, Gem and
        // Cash leaves this empty, and the icon and label visibility stay as in the prefab.
        var gameObjectNameSetPosition = string.Empty;

        if (product.payType == (int)XmlShop.PayType.Gold)
        {
            SetActive(addChild, GameObjectNameSpriteIcon, true);
            SetActive(addChild, GameObjectNameLabelWon, false);

            shopLabelAndSpriteSetter.SetSpriteIcon(addChild, GameObjectNameSpriteIcon, SpriteNameGold);

            gameObjectNameSetPosition = GameObjectNameSpriteIcon;
        }
        else if (product.payType == (int)XmlShop.PayType.Gem)
        {
            SetActive(addChild, GameObjectNameSpriteIcon, true);
            SetActive(addChild, GameObjectNameLabelWon, false);

            shopLabelAndSpriteSetter.SetSpriteIcon(addChild, GameObjectNameSpriteIcon, SpriteNameGem);

            gameObjectNameSetPosition = GameObjectNameSpriteIcon;
        }
        else if (product.payType == (int)XmlShop.PayType.Cash)
        {
            SetActive(addChild, GameObjectNameSpriteIcon, false);
            SetActive(addChild, GameObjectNameLabelWon, true);
            SetActive(addChild, GameObjectNameLabelWon, true);

            gameObjectNameSetPosition = GameObjectNameLabelWon;
            shopLabelAndSpriteSetter.SetLabel(addChild, GameObjectNameLabelWon, MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopPackWnd_AddChild03));
        }

        // Shows the quantity without the bonus: productQuantity 1200 with bonus 200 gives 1000.
        // The "{0:n0}" price format adds group separators and no decimals, so 12000 becomes
        // "12,000" under an English culture.
        shopLabelAndSpriteSetter.SetLabel(addChild, GameObjectNameLabelItem, string.Format(MonoSingleton<TextManager>.Instance.GetValue(QuantityTextType()), product.productQuantity - product.bonus));
        shopLabelAndSpriteSetter.SetLabel(addChild, GameObjectNameLabelPrice, string.Format("{0:n0}", product.payQuantity));
        shopLabelAndSpriteSetter.SetSprite(addChild, GameObjectNameSpriteItem, PrefixName(), product.productQuantity, product.productSubType);

        SetItem(addChild, product);

        SetPosition(addChild, gameObjectNameSetPosition);

        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(addChild.transform);
    }

    /// <summary>
    /// Default item setup for card packs. It shows the new-card label, and for a premium pack it
    /// rewrites the quantity label with a gradient and white color. The premium text is the
    /// TextType declared right after QuantityTextType(), so the enum must keep that pairing.
    /// </summary>
    protected virtual void SetItem(GameObject item, XmlShop.Product product)
    {
        SetActive(item, LabelNameNewCard, true);
        if (product.productSubType == (int)PackOpenWnd.PackType.PackNormal)
        {
            shopLabelAndSpriteSetter.SetLabel(item, LabelNameNewCard, MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopPackWnd_SetItem01));
        }
        else if(product.productSubType == (int)PackOpenWnd.PackType.PackPremium)
        {
            shopLabelAndSpriteSetter.SetLabel(item, GameObjectNameLabelItem, string.Format(MonoSingleton<TextManager>.Instance.GetValue((TextType)((int)QuantityTextType() + 1)), product.productQuantity - product.bonus));
            shopLabelAndSpriteSetter.SetLabelGradient(item, GameObjectNameLabelItem, true);
            shopLabelAndSpriteSetter.SetLabelColor(item, GameObjectNameLabelItem, Color.white);
            shopLabelAndSpriteSetter.SetLabel(item, LabelNameNewCard, MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopPackWnd_SetItem02));
        }    
    }

    /// <summary>
    /// A null item is ignored silently, while a child path not found under it is logged.
    /// </summary>
    protected void SetActive(GameObject item, string child, bool active)
    {
        if(item == null)
        {
            return;
        }

        var transformObject = item.transform.FindChild(child);
        if(transformObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        transformObject.gameObject.SetActive(active);
    }

    /// <summary>
    /// Places the named icon or label left of centre and the price right of it. The icon's x
    /// becomes -price.width/2 and the price's x becomes icon.width/2, using integer division. A
    /// price 81 wide and an icon 30 wide give -40 and 15, and the y and z positions are kept.
    /// </summary>
    protected void SetPosition(GameObject item, string name)
    {
        if (item ==null)
        {
            return;
        }

        var goldObject = MonoSingleton<UtilManager>.Instance.GetChild<UIWidget>(name, item.transform);
        if (goldObject == null)
        {
            return;
        }

        var price = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameLabelPrice, item.transform);
        if (price == null)
        {
            return;
        }

        goldObject.transform.localPosition = new Vector3(price.width / -2, goldObject.transform.localPosition.y, goldObject.transform.localPosition.z);
        price.transform.localPosition      = new Vector3(goldObject.width  /  2, price.transform.localPosition.y, price.transform.localPosition.z);
    }

    protected override void OnShow()
    {
        if (uiGrid == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Clearing the grid first stops repeated shows from stacking duplicate items, since Load
        // adds every eligible product again.
        NGUITools.DestroyChildren(uiGrid.transform);

        LoadXml();
        Load();
    }

    protected void LoadXml()
    {
        if(assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        xml = assetBundleLoader.LoadXml<XmlShop>(XmlName());
    }

    protected void Load()
    {
        if(xml == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        foreach(XmlShop.Product product in xml.products)
        {
            // A purchaseNumber of 0 means no limit. Otherwise the product is hidden once the
            // account's purchase count reaches it: with a limit of 1 and one purchase, it is
            // skipped.
            if (product.purchaseNumber != 0 && userManager.LimitedProduct.GetPurchaseNumber(userManager.MyAccount, product.productId) >= product.purchaseNumber)
            {
                continue;
            }

            AddChild(product);
        }

        Repostion();
    }

    /// <summary>
    /// Forces the grid to lay out its new children now, then resets the enclosing UIScrollView so
    /// the rebuilt list does not keep the old scroll offset.
    /// </summary>
    public void Repostion()
    {
        uiGrid.repositionNow = true;
        uiGrid.Reposition();
        uiGrid.GetComponentInParent<UIScrollView>().ResetPosition();
    }

    protected GameObject GetShopItemPrefab()
    {
        return GetPrefab((int)ChildType.ShopItemPrefab);
    }

    /// <summary>
    /// Returns the grid item whose ProductId equals the DiaFirst product type, or null when the
    /// grid is empty or holds no such item.
    /// </summary>
    public GameObject GetFirstItem()
    {
        if(uiGrid == null || uiGrid.transform.childCount == 0)
        {
            return null;
        }

        foreach (Transform transform in uiGrid.transform)
        {
            var item = transform.GetComponent<ShopItem>();
            if(item == null)
            {
                continue;
            }

            if(item.ProductId != (int)XmlShop.Product.Type.DiaFirst)
            {
                continue;
            }

            return transform.gameObject;
        }

        return null;
    }

    /// <summary>
    /// Outside Korean, the price value is scaled by 0.01 before formatting, so a payQuantity of 499
    /// is passed as 4.99. Korean passes the integer unchanged.
    /// </summary>
    protected void SetCashCurrency(GameObject item, XmlShop.Product product)
    {
        if(MonoSingleton<TextManager>.Instance.TheLanguageType != TextManager.LanguageType.Korean)
        {
            shopLabelAndSpriteSetter.SetLabel(item, GameObjectNameLabelPrice, string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopPackWnd_AddChild04),  product.payQuantity * 0.01f));
        }
        else
        {
            shopLabelAndSpriteSetter.SetLabel(item, GameObjectNameLabelPrice, string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopPackWnd_AddChild04), product.payQuantity));
        }
    }
}
