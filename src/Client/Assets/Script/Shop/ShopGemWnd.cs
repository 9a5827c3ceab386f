/*
 * Gem shop window built on ShopPackWnd: it picks the Korean or US gem XML by the current language,
 * decorates each item with bonus and purchase count labels, and hands purchases to a ShopSender. A
 * click on an item passes that item and the loaded xml to the sender's Check. The Buy message
 * action then calls the sender's Do.
 */
using UnityEngine;

/// <summary>
/// 젬 상점 클래스
/// </summary>
public class ShopGemWnd : ShopPackWnd
{
    /// <summary>
    /// 서로 pivot을 맞출 젬 Product 아이디
    /// </summary>
    public enum SuggectionId
    {
        // 첫 구매 연동 보너스 할인율
        Suggection1 = 20007,
        // 4만원 일반 상품 보너스 할인율
        Suggection2 = 20008,
    }

    private const string GameObjectNameSpriteSuggection = "SpriteSuggection";

    // 탑컬러
    private Color topColor = new Color(0.83f, 0.85f, 0.86f);
    // 바텀컬러
    private Color bottomColor = new Color(0.37f, 0.47f, 0.54f);

    // 상품 구매 요청을 처리하는 클래스
    private ShopSender shopSender = new ShopSender();

    protected override void OnInit()
    {
        base.OnInit();

        // The sender is given this window; Init must run before OnClick or MessageAction use it.
        shopSender.Init(this);
    }

    /// <summary>
    /// Overridden with an empty body, so no pop-up setup runs for this window.
    /// </summary>
    protected override void InitPopUp()
    {
    }

    public override void SetType()
    {
        wndType = WndType.ShopGem;
    }

    protected override string XmlName()
    {
        // Any language other than Korean uses the US file.
        if (MonoSingleton<TextManager>.Instance.TheLanguageType == TextManager.LanguageType.Korean)
        {
            return "x/s/xshopgem_kr";
        }
        else
        {
            return "x/s/xshopgem_us";
        }
    }

    protected override string PrefixName()
    {
        return "ShopGem";
    }

    protected override TextType QuantityTextType()
    {
        return TextType.ShopGemWnd_AddChild;
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        if (buttonName.Equals(ButtonNameItem))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
            if (shopSender == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }

            shopSender.Check(gameObject, xml);
        }
    }

    /// <summary>
    /// 상품의 타입에 따라 UI를 재설정한다.
    /// </summary>
    /// <param name="item"> 아이템 </param>
    /// <param name="product"> Product </param>
    protected override void SetItem(GameObject item, XmlShop.Product product)
    {
        if (product == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // A nonzero bonus shows the circle badge with the bonus amount.
        if (product.bonus != 0)
        {
            SetActive(item, GameObjectNameSpriteCircle, true);
            SetActive(item, GameObjectNameLabelBonus, true);
            shopLabelAndSpriteSetter.SetLabel(item, GameObjectNameLabelBonus, string.Format(MonoSingleton<TextManager>.Instance.GetValue(
                TextType.ShopGemWnd_SetItem01), product.bonus));
        }

        // This step runs after the bonus step and writes the same bonus label, so its text
        // replaces the bonus text when both values are nonzero.
        if (product.purchaseNumber != 0)
        {
            SetPurchaseNumber(item, product);
        }

        SetCashCurrency(item, product);
    }

    private void SetPurchaseNumber(GameObject item, XmlShop.Product product)
    {
        if (product.purchaseNumber == 0)
        {
            return;
        }

        SetActive(item, GameObjectNameSpriteCircle, true);
        SetActive(item, GameObjectNameLabelBonus, true);
        shopLabelAndSpriteSetter.SetLabel(item, GameObjectNameLabelBonus, string.Format(MonoSingleton<TextManager>.Instance.GetValue(
            TextType.ShopGemWnd_SetPurchaseNumber01), product.purchaseNumber));
        // The text entry is chosen by offset from the first suggestion id: product 20007 uses
        // ShopGemWnd_SetPurchaseNumber02 and 20008 uses the entry one after it.
        shopLabelAndSpriteSetter.SetLabel(item, GameObjectNameLabelItem, string.Format(MonoSingleton<TextManager>.Instance.GetValue(
            (TextType)(TextType.ShopGemWnd_SetPurchaseNumber02 + (product.productId - 20007))), product.productQuantity));
        shopLabelAndSpriteSetter.SetLabelGradient(item, GameObjectNameLabelItem, true);
        shopLabelAndSpriteSetter.SetLabelColor(item, GameObjectNameLabelItem, Color.white);

        // 20007 and 20008 are the two SuggectionId products; the first gets a gradient from
        // topColor to bottomColor, and the second swaps the item sprite for the suggestion sprite.
        if (product.productId == 20007)
        {
            shopLabelAndSpriteSetter.SetLabelGradientColor(item, GameObjectNameLabelItem, topColor, bottomColor);
        }
        else if (product.productId == 20008)
        {
            SetActive(item, GameObjectNameSpriteItem, false);
            SetActive(item, GameObjectNameSpriteSuggection, true);
        }
    }

    /// <summary>
    /// Only the Buy action is handled; it calls the sender's Do after an item click has already
    /// passed through Check.
    /// </summary>
    public override void MessageAction(object actionType)
    {
        MessageActionType type = (MessageActionType)actionType;

        if (type == MessageActionType.Buy)
        {
            if (shopSender == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }

            shopSender.Do();
        }
    }
}
