/*
 * A ticket shop list built on ShopPackWnd. It supplies the XML path, the sprite prefix and the
 * base text type, and builds one list item per ticket product. Each item is styled by whether the
 * account already holds a ticket and which one it holds. Clicking an item passes its product id to
 * the ShopTicketPopUpWnd child and shows that popup. MessageAction is empty, so confirmations
 * routed to this window do nothing.
 */
using UnityEngine;
using System;

public class ShopTicketWnd : ShopPackWnd {
    const string GameObjectNameLabelNumber = "LabelNumber";
    const string GameObjectNameLabelTotalQuantity = "LabelTotalQuantity";

    const string ButtonNameTicketItem = "ShopItemTicket(Clone)";

    /// <summary>
    /// These values are also the ticket product ids in the XML. Their names form sprite suffixes,
    /// and MAX bounds the loops over tickets.
    /// </summary>
    public enum TicketName {
        Silver = 30001,
        Gold = 30002,
        MAX = 30003
    }

    private ShopTicketPopUpWnd popUpWnd = null;

    public override void SetType() {
        wndType = WndType.ShopTicket;
    }

    /// <summary>
    /// Finds the popup among this window's children. OnClick uses it to show ticket details.
    /// </summary>
    protected override void InitPopUp() {
        popUpWnd = FindChild(WndType.ShopTicketPopUp) as ShopTicketPopUpWnd;
        if ( popUpWnd == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    public override void OnClick(string buttonName, GameObject gameObject) {
        // Only clones of the ticket item prefab respond. Other names are ignored and play no
        // sound.
        if ( buttonName.Equals(ShopTicketWnd.ButtonNameTicketItem) ) {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

            ShopItem item = gameObject.GetComponent<ShopItem>();
            if (item == null) {
                return;
            }

            popUpWnd.SetTicketInfo(item.ProductId);
            popUpWnd.Show();
        }      
    }

    /// <summary>
    /// Uses the same language-based choice as ShopTicketPopUpWnd.LoadXml.
    /// </summary>
    protected override string XmlName() {
        if(MonoSingleton<TextManager>.Instance.TheLanguageType != TextManager.LanguageType.Korean) {
            return "x/s/xshopTicket_us";
        } else {
            return "x/s/xshopTicket_kr";
        }        
    }

    protected override string PrefixName() {
        return "ShopTicket";
    }

    /// <summary>
    /// A base text type. AddChild adds productId to it to pick each ticket's localized title.
    /// </summary>
    protected override TextType QuantityTextType() {
        return (TextType)(-28263);
    } 

    /// <summary>
    /// Builds an item from prefab 0. It returns silently if the grid, the label setter or
    /// userManager is missing.
    /// </summary>
    protected override void AddChild(XmlShop.Product product) {
        if ( uiGrid == null || shopLabelAndSpriteSetter == null || userManager == null ) {
            return;
        }

        GameObject item = NGUITools.AddChild(uiGrid.gameObject, GetPrefab(0));
        if ( item == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        ShopItem shopItem = item.GetComponent<ShopItem>();
        if ( shopItem == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        shopItem.ProductId = product.productId;

        // The title text type is QuantityTextType() + productId.
        shopLabelAndSpriteSetter.SetLabel(item, GameObjectNameLabelItem, MonoSingleton<TextManager>.Instance.GetValue(QuantityTextType() + product.productId));
        shopLabelAndSpriteSetter.SetLabel(item, GameObjectNameLabelNumber, string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyWnd_SetLabel02), product.period));
        shopLabelAndSpriteSetter.SetLabel(item, GameObjectNameLabelTotalQuantity, string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopTicketWnd_AddChild03), (product.period * product.productDailyQuantity) + product.productQuantity));
        // The sprite name is the prefix plus the enum name, for example "ShopTicket" + "Silver".
        // For an id outside the enum, ToString gives the number instead.
        shopLabelAndSpriteSetter.SetSprite(item, GameObjectNameSpriteItem, PrefixName() + ((TicketName)product.productId).ToString(), AtlasManager.AtlasType.ShopAtlas);

        shopLabelAndSpriteSetter.SetLabel(item, GameObjectNameLabelWon, MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopPackWnd_AddChild03));

        // SetItem runs after the generic labels so it can overwrite them, and the won label is
        // positioned afterwards.
        SetItem(item, product);
        SetPosition(item, GameObjectNameLabelWon);

        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(item.transform);
    }

    /// <summary>
    /// Has three cases. With no ticket, the Gold item gets a white gradient title. With a ticket
    /// held, the held item's total label shows the rest date, and every item hides its won label
    /// and shows the not-buy text as its price. With no ticket, Silver gets only the currency
    /// setup. SetCashCurrency runs in every case.
    /// </summary>
    protected override void SetItem(GameObject item, XmlShop.Product product) {
        if (userManager.Ticket.ProductID(userManager.MyAccount) == 0 && product.productId == (int)TicketName.Gold ) {
            shopLabelAndSpriteSetter.SetLabelColor(item, GameObjectNameLabelItem, Color.white);
            shopLabelAndSpriteSetter.SetLabelGradient(item, GameObjectNameLabelItem, true);
        } else if (userManager.Ticket.ProductID(userManager.MyAccount) != 0 ) {
            if ( userManager.Ticket.ProductID(userManager.MyAccount) == product.productId ) {
                shopLabelAndSpriteSetter.SetLabelColor(item, GameObjectNameLabelTotalQuantity, Color.white);

                shopLabelAndSpriteSetter.SetLabel(item, GameObjectNameLabelTotalQuantity, string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopTicketWnd_SetItem01), userManager.Ticket.RestDate(userManager.MyAccount)));

                shopLabelAndSpriteSetter.SetLabelFontStyle(item, GameObjectNameLabelTotalQuantity, FontStyle.Normal);
                shopLabelAndSpriteSetter.SetLabelFontSize(item, GameObjectNameLabelTotalQuantity, 20);
            } 
            SetActive(item, GameObjectNameLabelWon, false);

            shopLabelAndSpriteSetter.SetLabel(item, GameObjectNameLabelPrice, MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopTicketPopUpWnd_InitUILabelSetter04));
            // Keeps only the y of the price label's position, which sets x and z to 0.
            shopLabelAndSpriteSetter.SetPosition(item, GameObjectNameLabelPrice, GetPosition(item, GameObjectNameLabelPrice).y * Vector3.up);
        }

        SetCashCurrency(item, product);
    }

    /// <summary>
    /// Returns Vector3.zero when the item or the named child is missing, and logs in the second
    /// case.
    /// </summary>
    Vector3 GetPosition(GameObject item, string child) {
        if ( item == null ) {
            return Vector3.zero;
        }

        Transform childTransform = item.transform.FindChild(child);
        if (childTransform == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return Vector3.zero;
        }

        return childTransform.localPosition;
    }

    /// <summary>
    /// Empty, so message actions routed to this window have no effect.
    /// </summary>
    public override void MessageAction(object actionType) {
    }
}
