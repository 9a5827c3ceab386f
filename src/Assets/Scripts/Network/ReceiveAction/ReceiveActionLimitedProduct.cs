/*
 * Keeps the local user's limited-product counts in step with the server. An Insert or Update
 * subtype changes one product's count and refreshes the shop view, while Select loads a list of
 * products without touching the shop window.
 */
using UnityEngine;

public class ReceiveActionLimitedProduct : ReceiveAction
{
	/// <summary>
	/// Do compares the raw integer to these values, so the wire codes are Insert 0, Select 1 and
	/// Update 2.
	/// </summary>
	private enum SubType
	{
		Insert,
		Select,
		Update,
	}

	private UserManager userManager;
	private ShopWnd shopWnd;

	public ReceiveActionLimitedProduct()
	{
	}

	public override void Init()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	public override void InitWnd()
	{
		var topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		shopWnd = topWnd.Find(WndType.Shop) as ShopWnd;
		if (shopWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	public override void Do(SP2Packet respond)
	{
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		var subType = respond.PopInt();
		// Without a shop window, Insert and Update match no branch, so their product data is
		// neither read nor recorded.
		if (subType == (int)SubType.Insert && shopWnd != null)
		{
			var productCode = respond.PopInt();
			var count = respond.PopInt();
			userManager.LimitedProduct.Add(userManager.MyAccount, productCode, count);
			shopWnd.ResetShowViewType();
		}
		else if (subType == (int)SubType.Update && shopWnd != null)
		{
			var productCode = respond.PopInt();
			var count = respond.PopInt();
			userManager.LimitedProduct.Update(userManager.MyAccount, productCode, count);
			shopWnd.ResetShowViewType();
		}
		else if (subType == (int)SubType.Select)
		{
			// Each round adds one product code and count, using Add as Insert does rather than
			// Update.
			var roundCount = respond.PopInt();
			for (var i = 0; i < roundCount; ++i)
			{
				var productCode = respond.PopInt();
				var count = respond.PopInt();
				userManager.LimitedProduct.Add(userManager.MyAccount, productCode, count);
			}
		}
	}
}
