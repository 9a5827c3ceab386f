/*
 * Handles the server's reserve response by checking the room id read from the packet, flagging the
 * local account as holding a reserved match and showing the matching notice window. After a
 * 1.5-second delay it sends a ClientReserve request with that room id through the send manager.
 * Init and InitWnd must run before Do, because Do logs and returns if any looked-up component is
 * missing.
 */
using UnityEngine;
using System.Collections;

public class ReceiveActionReserve : ReceiveAction {
	private UserManager userManager;
	private SendActionManager sendActionManager;

	private MatchingNoticeWnd matchingNoticeWnd;

	//-------------------------------------------------------------------------------------------------------

	public ReceiveActionReserve() { }

	//-------------------------------------------------------------------------------------------------------

	public override void Init()
	{
		// Each lookup returns early on failure, so a missing UserManager also leaves
		// sendActionManager unset and Do later refuses to run.
		this.userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (this.userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		this.sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
		if (this.sendActionManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
	}

	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		GameWnd gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		this.matchingNoticeWnd = gameWnd.FindChild(WndType.MatchingNotice) as MatchingNoticeWnd;
		if (this.matchingNoticeWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }
	}

	//-------------------------------------------------------------------------------------------------------

	public override void Do(SP2Packet respond)
	{
		if (this.userManager == null || this.sendActionManager == null || this.matchingNoticeWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		int roomId = respond.PopInt();
		// A room id of zero counts as invalid, so nothing is flagged, shown or sent.
		if (roomId == 0) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		this.userManager.SetReserveMatch(this.userManager.MyAccount, true);
		this.matchingNoticeWnd.Do();

		// The coroutine is hosted on sendActionManager, so the delayed send only happens while
		// that component stays active.
		this.sendActionManager.StartCoroutine(this.DelayedSendNext(roomId));
	}

	private IEnumerator DelayedSendNext(int roomId)
	{
		yield return new WaitForSeconds(1.5f);

		// Queues roomId as the argument for the ClientReserve send on the next line.
		this.sendActionManager.AddArgument(roomId);
		this.sendActionManager.Do(ClientPacketID.ClientReserve);
	}
}
