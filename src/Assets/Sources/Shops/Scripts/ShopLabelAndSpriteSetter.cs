/*
 * Fills in NGUI labels and sprites on shop item objects. Each setter finds a named child under the
 * given item, logs and returns when that child is missing, and otherwise writes one property. Init
 * must run first, because it caches the AtlasManager and CardInfoManager. GetUIAtlas uses the
 * first to pick atlases, and the leader branch of SetSprite uses the second. The product overload
 * of SetSprite chooses among a card-pack sprite, a leader illustration, and a numbered sprite
 * whose suffix SpriteNumber derives from the quantity.
 */
using System;
using UnityEngine;

public class ShopLabelAndSpriteSetter : MonoBehaviour
{
	private const string ShopGem = "ShopGem";
    /// <summary>
    /// Card-pack sprite names in the shop atlas, chosen in SetSprite by whether productSubType is
    /// the normal or the premium PackType.
    /// </summary>
    private const string ShopCardPack = "ShopCardPack01";
    private const string ShopCardPackPremium = "ShopCardPackPremium01";

    /// <summary>
    /// Both fields stay null until Init succeeds. GetUIAtlas returns null without an atlas manager,
    /// and the leader branch of SetSprite calls cardInfoManager directly.
    /// </summary>
    private AtlasManager atlasManager = null;
    protected CardInfoManager cardInfoManager = null;	

    public void Init()
    {
        atlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>("AtlasManager");
        if(atlasManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        if(cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    /// <summary>
    /// Unlike SetPosition, this method and the label setters below read item.transform without a
    /// null check, so item must be non-null.
    /// </summary>
    public UILabel GetLabel(GameObject item, string child)
    {
        var Label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(child, item.transform);
        if(Label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return Label;
    }

    /// <summary>
    /// Moves the child found by its path through Transform.FindChild. A null item is ignored
    /// silently, while a missing child is logged.
    /// </summary>
    public void SetPosition(GameObject item, string child, Vector3 position)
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

        transformObject.localPosition = position;
    }

    public void SetLabel(GameObject item, string child, string text)
    {
        var Label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(child, item.transform);
        if (Label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        Label.text = text;
    }

    public void SetLabelFontSize(GameObject item, string child, int size)
    {
        var Label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(child, item.transform);
        if (Label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        Label.fontSize = size;
    }

    public void SetLabelFontStyle(GameObject item, string child, FontStyle style)
    {
        var Label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(child, item.transform);
        if (Label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        Label.fontStyle = style;
    }

    public void SetLabelColor(GameObject item, string child, Color color)
    {
        var Label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(child, item.transform);
        if (Label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        Label.color = color;
    }

    public void SetLabelGradient(GameObject item, string child, bool active)
    {
        var Label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(child, item.transform);
        if (Label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        Label.applyGradient = active;
    }

    public void SetLabelGradientColor(GameObject item, string child, Color colorTop, Color colorBottom)
    {
        var Label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(child, item.transform);
        if (Label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        Label.applyGradient = true;
        Label.gradientTop = colorTop;
        Label.gradientBottom = colorBottom;
    }

    /// <summary>
    /// Chooses the atlas and sprite by prefixName. The card-pack prefix uses the shop atlas with a
    /// sprite picked by productSubType. The leader prefix uses the ability's own atlas and
    /// illustration. Any other prefix builds a numbered shop-atlas name from quantity. Each branch
    /// ends with MakePixelPerfect, so the widget takes the new sprite's native size.
    /// </summary>
    public void SetSprite(GameObject item, string child, string prefixName, int quantity, int productSubType)
    {
        var sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(child, item.transform);
        if(sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        if(prefixName.Equals("ShopCardPack"))
        {
            sprite.atlas = GetUIAtlas(AtlasManager.AtlasType.ShopAtlas);
            // A productSubType that is neither pack type still gets the shop atlas, but spriteName
            // keeps its previous value.
            if (productSubType == (int)PackOpenWnd.PackType.PackNormal)
            {
                sprite.spriteName = ShopCardPack;
            }
            else if (productSubType == (int)PackOpenWnd.PackType.PackPremium)
            {
                sprite.spriteName = ShopCardPackPremium;
            }

            sprite.MakePixelPerfect();
        }
        else if(prefixName.Equals("ShopLeader"))
        {
            // Here productSubType is read as an Identifier.Type, and the ability's Illustration
            // value doubles as the AtlasType that holds its sprite.
            var ability = cardInfoManager.GetAbility((Identifier.Type)productSubType);
            if (ability == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }

            sprite.atlas = GetUIAtlas((AtlasManager.AtlasType)ability.Illustration);
            sprite.spriteName = ability.IllustrationSpriteName;
            sprite.MakePixelPerfect();
        }
        else
        {
            var spriteNumber = SpriteNumber(quantity);
            sprite.atlas = GetUIAtlas(AtlasManager.AtlasType.ShopAtlas);
            // Example: prefixName "ShopGem" with quantity 1200 gives SpriteNumber 3 and the name
            // "ShopGem03". The "00" format pads the number to two digits.
            sprite.spriteName = prefixName + spriteNumber.ToString("00");
            sprite.MakePixelPerfect();
        }
    }

	/// <summary>
	/// Sets an explicit sprite from any atlas. Unlike the product overload, it does not call
	/// MakePixelPerfect, so the widget keeps its current size.
	/// </summary>
	public void SetSprite(GameObject item, string child, string spriteName, AtlasManager.AtlasType type)
    {
        var sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(child, item.transform);
        if(sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        sprite.atlas = GetUIAtlas(type);
        sprite.spriteName = spriteName;
    }

    /// <summary>
    /// Maps a quantity to a sprite tier from 1 to 6 by thresholds: below 200 is 1, 200-499 is 2,
    /// 500-1499 is 3, 1500-2499 is 4, 2500-4999 is 5, and 5000 up to Int32.MaxValue - 1 is 6.
    /// Negative values give 1, and exactly Int32.MaxValue falls through to 1.
    /// </summary>
    int SpriteNumber(int quantity)
    {
        if(quantity < 200)
        {
            return 1;
        }
        else if(quantity < 500)
        {
            return 2;
        }
        else if(quantity < 1500)
        {
            return 3;
        }
        else if(quantity < 2500)
        {
            return 4;
        }
        else if(quantity < 5000)
        {
            return 5;
        }
        else if(quantity < Int32.MaxValue)
        {
            return 6;
        }        
        else
        {
            return 1;
        }
    }

    public void SetSpriteIcon(GameObject item, string child, string spriteName)
    {
        var sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(child, item.transform);
        if(sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        sprite.atlas = GetUIAtlas(AtlasManager.AtlasType.CommonAtlas);
        sprite.spriteName = spriteName;
    }

    /// <summary>
    /// Returns null when Init has not set atlasManager, which leaves the caller's sprite with a
    /// null atlas. A failed load is logged and also yields null.
    /// </summary>
    UIAtlas GetUIAtlas(AtlasManager.AtlasType type)
    {
        if(atlasManager == null)
        {
            return null;
        }

        var targetAtalas = atlasManager.Load(type, true);
        if(targetAtalas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return targetAtalas.GetComponent<UIAtlas>();
    }
}
