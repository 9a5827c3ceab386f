/*
 * Applies the server's reply to a leader selection. The busy window is hidden first, then code 1
 * shows an error message. Code 0 stores the chosen leader index for the player's account and calls
 * the leader window's receive handler. Other codes are only logged.
 */
using UnityEngine;

public class ReceiveActionSelectLeaderId : ReceiveAction
{
	public enum SubType
	{
		Succeed = 0,
		Error = 1
	}

	private UserManager userManager;
	private MessageWnd messageWnd;
	private LeaderWnd leaderWnd;
	private BusyWnd busyWnd;

	/// <summary>
	/// Only the user manager is resolved here; the windows come from InitWnd, and Do checks both
	/// sets before reading the packet.
	/// </summary>
	public override void Init()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
	}

	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		messageWnd = (topWnd.Find(WndType.Message) as MessageWnd);
		if (messageWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		leaderWnd = (topWnd.Find(WndType.Leader) as LeaderWnd);
		if (leaderWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		busyWnd = (topWnd.Find(WndType.Busy) as BusyWnd);
		if (busyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
		}
	}

	public override void Do(SP2Packet respond)
	{
		if (userManager == null || messageWnd == null || leaderWnd == null || busyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		// Hidden unconditionally and before the code is read, so the busy state also ends on error
		// replies.
		busyWnd.Hide();
		int num = respond.PopInt();
		if (num == 1)
		{
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionSelectLeaderId_Do), MessageWnd.Type.Ok, null, null);
			return;
		}
		if (num == 0)
		{
			// The leader index follows the code only on success.
			int index = respond.PopInt();
			userManager.Player.SetSelectLeaderId(userManager.MyAccount, index);
			// Runs only after the new index has been stored on the player.
			leaderWnd.DoRecevieAction();
		}
		else
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
		}
	}
}
