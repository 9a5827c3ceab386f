/*
 * Handles the server's answer to an end-turn request. Init caches the user and turn managers and
 * InitWnd caches the GameWnd. Do reads a sub-type and acts only on a rejection, by unlocking
 * controls while the turn is still mine.
 */
using UnityEngine;

public class ReceiveActionTurnComplete : ReceiveAction {
	private enum SubType { Succeed, Error }

	private UserManager userManager;
	private TurnManager turnManager;

	private GameWnd gameWnd;

	//-------------------------------------------------------------------------------------------------------

	public ReceiveActionTurnComplete() { }

	//-------------------------------------------------------------------------------------------------------

	public override void Init()
	{
		this.userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (this.userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		this.turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
		if (this.turnManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
	}

	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		this.gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (this.gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
	}

	//-------------------------------------------------------------------------------------------------------

	// 턴 종료 응답. 성공이면 다음 ServerTurn을 기다린다.
	public override void Do(SP2Packet respond)
	{
		if (this.userManager == null || this.turnManager == null || this.gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		int subType = respond.PopInt();
		// Any value other than Error, including unknown ones, is treated like Succeed and ignored.
		if (subType != (int)SubType.Error) { return; }

		// 거절되었으면 아직 내 턴이므로 TurnCompleteWnd가 막은 조작을 되돌린다.
		if (this.turnManager.ActiveTeam != Identifier.Team.My) { return; }

		// If the active team is no longer mine by the time the rejection arrives, the control lock
		// is left in place.
		this.gameWnd.TheDisableFrameWnd.OperatingDisable(false);
	}
}
