/*
 * Stores the local user's experience and level from the server.
 */
using UnityEngine;

public class ReceiveActionLevel : ReceiveAction
{
	private UserManager userManager;

	public ReceiveActionLevel()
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

	public override void Do(SP2Packet respond)
	{
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Experience comes before level in the packet; swapping these two pops would store each
		// value in the other's place.
		var exp = respond.PopInt();
		var level = respond.PopInt();
		userManager.Level.Set(userManager.MyAccount, exp, level);
	}
}
