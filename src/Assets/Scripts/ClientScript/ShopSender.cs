/*
 * Checks on the client whether a shop product can be bought and sends the buy request. Init looks
 * up the shared managers and windows, then fills one table that maps 10000+payType and
 * 20000+productType to check delegates. Check and DoByProduct both run the pay check and then the
 * product check, and store productId and the cash flag in fields. Check stops at an OK/Cancel
 * confirmation tagged with the Buy action and sends nothing. DoByProduct calls Do at once, and Do
 * reads those fields to send ClientBuy. Any failed check shows its own message through the shared
 * message window and ends the purchase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopSender {

    /// <summary>
    /// Base key for pay checks: payType 2 gives key 10002, which maps to CheckPayGem.
    /// </summary>
    protected const int CheckPayRange = 10000;
    /// <summary>
    /// Base key for product checks: productType 1 gives key 20001, which maps to CheckProductPack.
    /// </summary>
    const int CheckProductRange = 20000;

    /// <summary>
    /// A check returns false to stop the purchase, and it shows its own message to the user before
    /// doing so.
    /// </summary>
    protected delegate bool MethodDelegate(XmlShop.Product product);
    /// <summary>
    /// Pay and product checks share this one dictionary because their keys fall in separate ranges
    /// (10000+ and 20000+).
    /// </summary>
    protected Dictionary<int, MethodDelegate> methods = new Dictionary<int, MethodDelegate>();

    protected SendActionManager sendActionManager = null;
    protected MessageWnd messageWnd = null;
    protected UserManager userManager = null;
    protected AndroidManager androidManager = null;

    protected Wnd parent = null;
    /// <summary>
    /// productId and cash are written by Check or DoByProduct and read by Do, so Do sends whatever
    /// the last successful check stored, or 0 and false if no check has run yet.
    /// </summary>
    protected int productId = 0;
    protected bool cash = false;

    protected ShopTutorialWnd tutorialWnd = null;

    protected CardInfoManager cardInfoManager = null; // Identifier

    public ShopSender() {
    }

    /// <summary>
    /// Each lookup that fails logs its own code (1 to 7) and returns early. The managers after it
    /// stay null and AddMethods is skipped, so methods stays empty and every later CheckPay fails
    /// with log code 2.
    /// </summary>
    public void Init(Wnd theParent) {
        parent = theParent;

        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        messageWnd = topWnd.FindChild(WndType.Message) as MessageWnd;
        if (messageWnd == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        tutorialWnd = topWnd.Find(WndType.ShopTutorial) as ShopTutorialWnd;
        if ( tutorialWnd == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        androidManager = MonoSingleton<UtilManager>.Instance.FindComponent<AndroidManager>("AndroidManager");
        if (androidManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        if (cardInfoManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        AddMethods();
    }

    protected void AddMethods() {
        // Clearing first lets Init run again without Add throwing on a duplicate key.
        methods.Clear();
        methods.Add(10001, CheckPayGold);
        methods.Add(10002, CheckPayGem);
        methods.Add(10003, CheckPayCash);

        methods.Add(20001, CheckProductPack);
        // Product types 3 and 4 both use CheckProductGem.
        methods.Add(20003, CheckProductGem);
        methods.Add(20002, CheckProductLeader);
        methods.Add(20004, CheckProductGem);
    }

    /// <summary>
    /// theGameObject must carry a ShopItem, and its ProductId is looked up in theXml.products.
    /// </summary>
    public void Check(GameObject theGameObject, XmlShop theXml) {
        if ( theGameObject == null || theXml == null || userManager == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        ShopItem shopItem = theGameObject.GetComponent<ShopItem>();
        if ( shopItem == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Find returns null when no product matches, and CheckPay then logs 1 and returns false,
        // so an unknown id stops the purchase here.
        XmlShop.Product product = theXml.products.Find(x => x.productId == shopItem.ProductId);

        // 지불수단 체크
        if (CheckPay(product) == false) {
            return;
        }

        // 상품정보 체크
        if (CheckProduct(product) == false) {
            return;
        }

        productId = product.productId;

        // quantity is the displayed price only. For a cash product outside Korean, a payQuantity
        // of 990 is shown as 9.9, while productId still holds the unscaled product.
        float quantity = product.payQuantity;
        if ( product.payType == 3 ) {
            cash = true;
            if ( MonoSingleton<TextManager>.Instance.TheLanguageType != TextManager.LanguageType.Korean ) {
                quantity *= 0.01f; // 영문 1/100$
            }
        } else {
            cash = false;
        }

        // Argument order is {0} product name, {1} productQuantity, {2} pay color tag, {3} price,
        // {4} pay type name and {5} product color tag, and the localized template decides where
        // each one appears.
        string str = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_Check), 
                                        ProductTypeName(product.productType, product.productSubType),
                                        product.productQuantity,
                                        SetPayTextColor(product.payType),
                                        quantity,
                                        PayTypeName(product.payType),
                                        SetTextColor(product.productType));

        // Passes parent and the Buy action type to the message window together with the OK/Cancel
        // text.
        Message(str, MessageWnd.Type.OkCancel, parent, ShopPackWnd.MessageActionType.Buy);
    }

    /// <summary>
    /// Returns an NGUI inline color tag for each pay type. "[-]" is NGUI's tag that ends the
    /// current color, and it is used for unknown types.
    /// </summary>
    protected string SetPayTextColor(int payType) {
        if (payType == 1 ) {
            return "[E5BE36FF]";
        } else if (payType == 2) {
            return "[C61EFAFF]";
        } else if (payType == 3) {
            return "[808080FF]";
        } else {
            return "[-]";
        }
    }

    /// <summary>
    /// Works like SetPayTextColor but is keyed by productType. productType 2 uses the same tag as
    /// payType 1, and productType 3 the same tag as payType 2.
    /// </summary>
    protected string SetTextColor(int productType) {
        if ( productType == 1 ) {
            return "[9099FFFF]"; //0x9099FFFF
        } else if ( productType == 3 ) {
            return "[C61EFAFF]";
        } else if ( productType == 2 ) {
            return "[E5BE36FF]";
        } else {
            return "[-]";
        }
    }

    /// <summary>
    /// Queues the arguments in a fixed order, productId and then the tutorial flag, before sending
    /// the ClientBuy packet.
    /// </summary>
    public void Do() {
        if ( sendActionManager == null || androidManager == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // A cash purchase first needs the Android plugin to initialize. If PluginInit fails, a
        // message is shown and nothing is sent.
        if ( cash ) {
            androidManager.Init();
            if ( androidManager.PluginInit() == false ) {
                Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_Do));
                return;
            }
        }

        sendActionManager.AddArgument(productId);

        sendActionManager.AddArgument(IsShopTutorial());

        sendActionManager.Do(ClientPacketID.ClientBuy);
    }

    /// <summary>
    /// Returns true only when the account's Free.Shop state is not Accept and the shop tutorial
    /// window is showing. A missing manager or window gives false.
    /// </summary>
    bool IsShopTutorial() {
        if ( userManager == null || tutorialWnd == null ) {
            return false;
        }

        if (userManager.Free.Shop(userManager.MyAccount) == Free.Type.Accept) {
            return false;
        }

        if ( tutorialWnd.IsShow() == false ) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The key is CheckPayRange plus payType. A payType with no entry, for example 4 (key 10004),
    /// logs 2 and fails.
    /// </summary>
    protected bool CheckPay(XmlShop.Product product) {
        if (product == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return false;
        }

        int payTypeKey = CheckPayRange + product.payType;
        if (methods.ContainsKey(payTypeKey) == false) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return false;
        }

        MethodDelegate method = methods[payTypeKey];
        if (method(product) == false) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The key is CheckProductRange plus productType. An unmapped type logs 2 and fails, just as in
    /// CheckPay.
    /// </summary>
    protected bool CheckProduct(XmlShop.Product product) {
        if (product == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }

        int productKey = CheckProductRange + product.productType;
        if (methods.ContainsKey(productKey) == false) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return false;
        }

        MethodDelegate method = methods[productKey];
        if (method(product) == false) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// An unknown payType logs and returns an empty string, so that slot of the formatted message
    /// comes out blank.
    /// </summary>
    protected string PayTypeName(int payType) {
        if (payType == 1) {
            return MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_PayTypeName01);
        } else if (payType == 2) {
            return MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_PayTypeName02);
        } else if (payType == 3) {
            return MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_PayTypeName03);
        } else {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return string.Empty;
        }
    }

    /// <summary>
    /// For productType 2 the name comes from the identifier that cardInfoManager finds for
    /// productSubType. When none is found, the generic localized name is used. productSubType
    /// defaults to 0.
    /// </summary>
    protected string ProductTypeName(int productType, int productSubType = 0 ) {
        if (productType == 1) {
            return MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_ProductTypeName01);
        } else if (productType == 2) {
            Identifier identifier = cardInfoManager.GetIdentifier((Identifier.Type)productSubType);
            if (identifier == null) {
                return MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_ProductTypeName02);
            }

            return identifier.GetName();
        } else if (productType == 3) {
            return MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_ProductTypeName03);
        } else {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return string.Empty;
        }
    }

    /// <summary>
    /// Defaults to a plain OK box with no parent window and no action. If messageWnd was never
    /// found, it only logs.
    /// </summary>
    protected void Message(string message, MessageWnd.Type type = MessageWnd.Type.Ok, Wnd wnd = null, object actionType = null) {
        if (messageWnd == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        messageWnd.Message(message, type, wnd, actionType);
    }

    protected bool CheckPayGold(XmlShop.Product product) {
        // The message shows the shortfall. For example, a price of 500 with 320 gold shows 180.
        if (product.payQuantity > userManager.Player.GetGold(userManager.MyAccount)) {
            Message(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_CheckPay01), product.payQuantity - userManager.Player.GetGold(userManager.MyAccount), PayTypeName(product.payType)));

            return false;
        }

        return true;
    }

    protected bool CheckPayGem(XmlShop.Product product) {
        if (product.payQuantity > userManager.Player.GetGem(userManager.MyAccount)) {
            Message(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_CheckPay01), product.payQuantity - userManager.Player.GetGem(userManager.MyAccount), PayTypeName(product.payType)));

            return false;
        }

        return true;
    }

    /// <summary>
    /// Cash is not checked locally, so every cash product passes this step.
    /// </summary>
    protected bool CheckPayCash(XmlShop.Product product) {
        return true;
    }

    protected bool CheckProductPack(XmlShop.Product product) {
        // If the card list is null the size check is skipped and the product passes.
        IList<CardData> cards = userManager.Card.GetDatas(userManager.MyAccount);
        if ( cards != null ) {
            // 인벤토리 사이즈(300)
            int count = product.productQuantity + cards.Count;
            // The message shows how far the limit would be exceeded. For example, 280 cards plus a
            // 30-card pack gives 310, so it shows 10.
            if ( count > 300 ) {
                Message(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_CheckProduct03), count - 300));
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The sum is done in int, and in C#'s default unchecked arithmetic it wraps to a negative
    /// value when it passes int.MaxValue. For example, with myGem = int.MaxValue - 100 and
    /// productQuantity 150, the sum is negative, maxCount is 100 and the message shows an excess of
    /// 50.
    /// </summary>
    protected bool CheckProductGem(XmlShop.Product product) {
        int myGem = userManager.Player.GetGem(userManager.MyAccount);
        int count = product.productQuantity + myGem;

        if (count < 0) {
            int maxCount = int.MaxValue - myGem;
            var str = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_CheckProduct01), ProductTypeName(product.productType), product.productQuantity - maxCount);
            Message(str);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Refuses a leader whose productSubType matches a leader type the account already has, then
    /// checks that the leader list stays within 100.
    /// </summary>
    protected bool CheckProductLeader(XmlShop.Product product) {
        // 같은 리더가 있는지 체크
        if (userManager.Leader.CheckSameLeaderType(userManager.MyAccount , product.productSubType)) {
            Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_CheckProductLeader));

            return false;
        }

        // 리더 인벤토리가 넘는지 체크
        IList<LeaderData> leaders = userManager.Leader.GetDatas(userManager.MyAccount);
        if ( leaders != null ) {
            // For example, 98 leaders plus 5 gives 103, so the message shows 3.
            int count = product.productQuantity + leaders.Count;
            if (count > 100) {
                Message(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_CheckProduct03), (count - 100)));
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Runs the same checks as Check, but with no confirmation and no display scaling, then calls
    /// Do directly. The caller must pass a product that is not null.
    /// </summary>
    public void DoByProduct(XmlShop.Product product) {
        if ( userManager == null || product == null ) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 지불수단 체크
        if (CheckPay(product) == false) {
            return;
        }

        // 상품정보 체크
        if (CheckProduct(product) == false) {
            return;
        }

        productId = product.productId;

        if (product.payType == 3) {
            cash = true;
        } else {
            cash = false;
        }

        Do();
    }
}
