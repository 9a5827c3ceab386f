/*
 * Adds one leader and its win count to the local user's leader list.
 */
using UnityEngine;

public class ReceiveActionLeaderInsert : ReceiveAction
{
	private UserManager userManager;

	public ReceiveActionLeaderInsert()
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

		// The leader comes before the wins on the wire, the same order as each pair in
		// ReceiveActionLeader.
		var leader = respond.PopInt();
		var wins = respond.PopInt();

		if (!userManager.Leader.Add(userManager.MyAccount, leader, wins))
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
	}
}
