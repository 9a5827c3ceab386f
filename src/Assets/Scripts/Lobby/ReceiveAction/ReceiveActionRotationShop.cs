/*
 * Applies a rotation shop update from the server. The sub-type and five ints are read, the window
 * either gets its new marker set or is rechecked, and then the values are stored for this client's
 * account.
 */
using UnityEngine;

public class ReceiveActionRotationShop : ReceiveAction
{
	private enum SubType
	{
		Select,
		Update,
	}



	private UserManager userManager = null;


	private RotationShopWnd rotationShopWnd = null;


	
	public override void Init()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if(userManager == null){ MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}

	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null){ MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		rotationShopWnd = topWnd.FindChild(WndType.RotationShop) as RotationShopWnd;
		if(rotationShopWnd == null){ MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
	}

	public override void Do(SP2Packet respond)
	{
		if(userManager == null || rotationShopWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// All six ints are popped whatever the sub-type is.
		int subType     = respond.PopInt();
		int account     = respond.PopInt();
		int purchase    = respond.PopInt();
		int rotation1   = respond.PopInt();
		int rotation2   = respond.PopInt();
		int rotation3   = respond.PopInt();

		// Update sets the marker only when rotation2 is not 1; Select rechecks the window instead
		// of setting the marker.
		if(subType == (int)SubType.Update && rotation2 != 1) // 새로운 카드가
		{
			rotationShopWnd.SetRotationNew(true);
		}
		else if(subType == (int)SubType.Select)
		{
			rotationShopWnd.CheckRotationShopNew();
		}

		// Stored for every sub-type, after the window has been updated.
		userManager.RotationShop.Set(userManager.MyAccount, account, purchase, rotation1, rotation2, rotation3);
	}
}
