/*
 * Bridges in-app purchases between the Android plugin and the game server. Query loads the shop
 * product list from an asset bundle, registers every product id with the plugin through
 * AndroidManager, then starts the plugin query, stopping at the first failure. Send parses a
 * purchase string from the plugin and forwards it as a receipt packet through SendActionManager.
 * Init must run first so that parent and sendActionManager are set.
 */
using System;

public class ReceiptManager
{
	private const int SplitSize = 3;
	private const int SplitOrderIdIndex = 0;
	private const int SplitProductIdIndex = 1;
	private const int SplitTokenIndex = 2;

	private AndroidManager parent;
	private SendActionManager sendActionManager;

	//----- method -----

	public ReceiptManager()
	{
	}

	public void Init(AndroidManager theParent)
	{
		parent = theParent;

		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
		if(sendActionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	public bool Query()
	{
		AssetBundleLoader theAssetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
		if(theAssetBundleLoader == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return false;
		}

		XmlShop theXmlShop = theAssetBundleLoader.LoadXml<XmlShop>("x/s/xshopgem_kr");
		if(theXmlShop == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return false;
		}

		foreach(XmlShop.Product product in theXmlShop.products)
		{	
			bool result = parent.PluginAddQueryProductId(product.productId);
			if(result == false)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(3);
				return false;
			}
		}

		bool result2 = parent.PluginQuery();
		if(result2 == false)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return false;
		}
		return true;
	}

	public void Send(string orderIdProductIdToken)
	{
		if(String.IsNullOrEmpty(orderIdProductIdToken) == true)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// Expects exactly three space-separated, non-empty fields in the order order id, product
		// id, token; "A 7 B" passes, while a doubled space yields an empty field and is rejected.
		string[] split = orderIdProductIdToken.Split(' ');
		if(split == null || split.Length != SplitSize)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		foreach(string value in split)
		{
			if(String.IsNullOrEmpty(value) == true)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(3);
				return;
			}
		}

		int productId = Convert.ToInt32(split[SplitProductIdIndex]);
		if(productId <= 0)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		// Arguments go out in the order token, product id, order id, which is the reverse of the
		// input.
		sendActionManager.AddArgument(split[SplitTokenIndex]);
		sendActionManager.AddArgument(productId);
		sendActionManager.AddArgument(split[SplitOrderIdIndex]);
		sendActionManager.Do(ClientPacketID.ClientReceipt);
		return;
	}
}
