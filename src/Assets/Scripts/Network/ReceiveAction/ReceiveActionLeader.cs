/*
 * Loads the local user's leader list from the server: a count followed by that many leader and win
 * pairs, each added under the local account.
 */
using UnityEngine;

public class ReceiveActionLeader : ReceiveAction
{
	private UserManager userManager;

	public ReceiveActionLeader()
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
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		var count = respond.PopInt();
		for (int i = 0; i < count; ++i)
		{
			var leader = respond.PopInt();
			var wins = respond.PopInt();

			// A failed Add ends the loop, so the remaining pairs stay unread and unrecorded.
			if (!userManager.Leader.Add(userManager.MyAccount, leader, wins))
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}
		}
	}
}
