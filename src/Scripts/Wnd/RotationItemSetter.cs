/*
 * Drives the rotation shop's three card slots and its "new" badge. Init collects the slot
 * transforms, loads the fragment price table and finds the lobby, shop and network objects; any
 * lookup that fails stops it with a numbered error, leaving the later fields null. Init then reads
 * a saved show flag from a local XML file, which decides whether the lobby badge is turned on.
 * SetRotationItems builds one card per slot from the account's three rotation types and prices
 * each card by rarity. BuyRotationCard checks purchase limits, fragments and collection size
 * before sending the purchase to the server.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;

public class RotationItemSetter
{
    // card5
    private const string GameObjectNameItems = "Items";
    private const string LabelNameFragment = "RotationButtonItem/LabelFragment";

    /// <summary>
    /// Mirrors shopXml.show. When it is true the shop has been seen, and CheckRotationShopNew
    /// leaves the lobby badge off.
    /// </summary>
    private bool show;

    private string fileName;
    private XmlRotationShop shopXml;

    /// <summary>
    /// Slot transforms, in the same order as the children of "Items". SetRotationItems uses the
    /// first three.
    /// </summary>
    private List<Transform> items = new List<Transform>();

    private LobbyWnd lobbyWnd;
    private UserManager userManager;
    private XmlFragment xml;
    private RotationShopWnd rotationShopWnd;
    private SendActionManager sendActionManager;

    public void Init(Transform theTransform)
    {
        // Cleared first so that calling Init again does not add the slots a second time.
        items.Clear();

        fileName = MonoSingleton<UtilManager>.Instance.GetFileFullName("/save/RotationShop.xml");

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        Transform parent = theTransform.Find(GameObjectNameItems);
        if (parent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        foreach (Transform child in parent)
        {
            items.Add(child);
        }

        AssetBundleLoader assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
        if (assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        xml = assetBundleLoader.LoadXml<XmlFragment>("x/xfragment");
        if (xml == null)
        {
            // xml == null
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        lobbyWnd = topWnd.FindChild(WndType.Lobby) as LobbyWnd;
        if (lobbyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        rotationShopWnd = topWnd.FindChild(WndType.RotationShop) as RotationShopWnd;
        if (rotationShopWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        // This runs before LoadRotationXml. It acts only once shopXml is set, so on a first Init
        // it returns without effect.
        CheckRotationShopNew();
        LoadRotationXml();
    }

    public void CheckRotationShopNew()
    {
        if (lobbyWnd == null || shopXml == null)
        {
            return;
        }

        if (!show)
        {
            lobbyWnd.RotationShopNew(true);
        }
    }

    /// <summary>
    /// If no save file exists, an empty XmlRotationShop is created and the show field keeps its
    /// current value. If the file exists, its show flag is copied into the field.
    /// </summary>
    private void LoadRotationXml()
    {
        if (!File.Exists(fileName))
        {
            shopXml = new XmlRotationShop();
            return;
        }
        MonoSingleton<XMLController>.Instance.ReadXML<XmlRotationShop>(out shopXml, fileName);
        if (shopXml == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        show = shopXml.show;
    }

    /// <summary>
    /// Needs at least three slots. Slot 0 gets Type1, slot 1 gets Type2 and slot 2 gets Type3 of
    /// the account's rotation, each cast to a card type.
    /// </summary>
    public void SetRotationItems(GameObject prefab)
    {
        if (userManager == null || items.Count < 3 || prefab == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        SetRotationItem(prefab, items[0], (Identifier.Type)userManager.RotationShop.Type1( userManager.MyAccount));
        SetRotationItem(prefab, items[1], (Identifier.Type)userManager.RotationShop.Type2(userManager.MyAccount));
        SetRotationItem(prefab, items[2], (Identifier.Type)userManager.RotationShop.Type3(userManager.MyAccount));
    }

    private void SetRotationItem(GameObject prefab, Transform theTransform, Identifier.Type type)
    {
        // Removes any card left from a previous showing. Object.Destroy takes effect at the end of
        // the frame, so the old card can still be found until then.
        foreach (Transform child in theTransform)
        {
            RotationCardItem rotationCardItem = child.GetComponent<RotationCardItem>();
            if (rotationCardItem == null)
            {
                continue;
            }

            Object.Destroy(child.gameObject);
        }

        GameObject go = NGUITools.AddChild(theTransform.gameObject, prefab);
        if (go == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        RotationCardItem cardItem = go.GetComponent<RotationCardItem>();
        if (cardItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        cardItem.Init();
        // Scaled to 0.6 so the full-size card prefab fits inside the slot.
        cardItem.Load(type, 1);
        cardItem.transform.localScale = Vector3.one * 0.6f;

        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(go.transform);

        // The path is resolved from the slot transform, so each slot needs a RotationButtonItem
        // child that holds its own LabelFragment.
        UILabel uiLabel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameFragment, theTransform);
        if (uiLabel == null)
        {
            // uiLabel == null
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // The first price entry whose rarity equals the card's rarity is used. If there is no
        // match, error code 5 is logged and the card is left without a price.
        XmlFragment.FragmentValue fragmentValue = xml.fragmentValues.Find(x => x.rarity == (int)cardItem.TheRarity);
        if (fragmentValue == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
        cardItem.FragmentValue = fragmentValue.price;

        uiLabel.text = fragmentValue.price.ToString();
    }

    public void ActiveRotationShopNew(bool active)
    {
        if (shopXml == null || lobbyWnd == null)
        {
            return;
        }

        // Stores the inverse of active: passing false marks the shop as seen and hides the badge,
        // and passing true does the opposite. The result is saved to disk so it persists across
        // sessions.
        show = shopXml.show = !active;
        lobbyWnd.RotationShopNew(active);
        MonoSingleton<XMLController>.Instance.WriteXML<XmlRotationShop>(shopXml, fileName);
    }

    /// <summary>
    /// The checks run in order and the first one that fails shows a message and stops. For example,
    /// a card priced at 50 with 30 fragments owned reports a shortfall of 20.
    /// </summary>
    public void BuyRotationCard(RotationCardItem cardItem)
    {
        // Only one rotation purchase is allowed: any recorded purchase count of 1 or more refuses
        // the buy.
        if (userManager.RotationShop.PurchaseNumber(userManager.MyAccount) >= 1)
        {
            rotationShopWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.RotationItemSetter_BuyRotationCard01), MessageWnd.Type.Ok, null);
            return;
        }

        //cardItem == null
        if (cardItem == null || rotationShopWnd == null || sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (userManager.Player.GetFragment(userManager.MyAccount) < cardItem.FragmentValue)
        {
            rotationShopWnd.Message(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.RotationItemSetter_BuyRotationCard02), cardItem.FragmentValue - userManager.Player.GetFragment(userManager.MyAccount)), MessageWnd.Type.Ok, null);
            return;
        }
        
        IList<CardData> list = userManager.Card.GetDatas(userManager.MyAccount);
        if (list != null)
        {
            // Counts the collection as it would be after buying. For example, 300 owned cards give
            // 301, and the message reports 1 over the 300 limit.
            int doCount = list.Count + 1;
            if (doCount > 300)
            {
                rotationShopWnd.Message(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_CheckProduct03), doCount - 300), MessageWnd.Type.Ok, null);
                return;
            }

            IDictionary<int, int> types = userManager.Card.GetTypes(userManager.MyAccount);
            // Refuses the buy when two or more copies of this card type are already recorded.
            if (types.ContainsKey((int)cardItem.TheType) && types[(int)cardItem.TheType] >= 2)
            {
                //카드를 구매하실 수 없습니다.\n사용중인 카드를 제외한 중복 카드 보유는\n최대 2장까지 입니다.
                rotationShopWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.RotationItemSetter_BuyRotationCard03), MessageWnd.Type.Ok, null);
                return;
            }
        }       

        // The arguments are queued in order, price first and then type, before the packet is sent.
        // The server packet expects this order.
        sendActionManager.AddArgument((object)cardItem.FragmentValue);
        sendActionManager.AddArgument((object)cardItem.TheType);
        sendActionManager.Do(ClientPacketID.ClientRotationShop);
    }

}
