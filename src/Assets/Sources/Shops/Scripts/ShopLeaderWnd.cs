/*
 * Leader shop window that reuses ShopPackWnd's list building with its own data file and sprite
 * prefix. It replaces the confirmation popup with a ShopSender: clicking an item calls Check with
 * the clicked object and the loaded xml, and a Buy message action calls Do.
 */
using System;
using UnityEngine;

public class ShopLeaderWnd : ShopPackWnd
{
    ShopSender shopSender = new ShopSender();

    protected CardInfoManager cardInfoManager = null;

    /// <summary>
    /// base.OnInit runs first, so the grid, the shared label setter and the empty InitPopUp
    /// override are in place before the sender and card manager are set up.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();

        shopSender.Init(this);

        cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        if(cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    /// <summary>
    /// Left empty so the base class never looks for a ShopPackPopUpWnd child.
    /// </summary>
    protected override void InitPopUp()
    {
    }

    public override void SetType()
    {
        wndType = WndType.ShopLeader;
    }

    protected override string XmlName()
    {
        return "x/s/xshopleader";
    }

    protected override string PrefixName()
    {
        return "ShopLeader";
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        if(buttonName.Equals(ButtonNameItem))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

            if(shopSender == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }

            shopSender.Check(gameObject, xml);
        }
    }

    /// <summary>
    /// Runs after the base AddChild has written the quantity text into LabelItem. It overwrites
    /// that label with the identifier's name on a single line.
    /// </summary>
    protected override void SetItem(GameObject item, XmlShop.Product product)
    {
        var identifier = cardInfoManager.GetIdentifier((Identifier.Type)product.productSubType);
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        var label = shopLabelAndSpriteSetter.GetLabel(item, GameObjectNameLabelItem);
        if (label == null)
        {
            return;
        }

        label.maxLineCount = 1;
        label.text = identifier.GetName();
        label.width = label.width;
        label.height = label.height;
    }

    public override void MessageAction(object actionType)
    {
        var type = (MessageActionType)actionType;

        if(type == MessageActionType.Buy)
        {
            if(shopSender == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }

            shopSender.Do();
        }
    }
}
