/*
 * Starts a turn from a server message. Init caches the user, unit and turn managers and InitWnd
 * caches the GameWnd, and Do needs all four. Do first creates hidden hand units for the drawn
 * cards, then gives the account, the drawn ids and the turn time to TurnManager. Finally it locks
 * or unlocks player controls depending on whose turn it is.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReceiveActionTurn : ReceiveAction {
	protected UserManager userManager;
	protected UnitManager unitManager;

	private TurnManager turnManager;

	private GameWnd gameWnd;

	/// <summary>
	/// Reused buffer of drawn card ids. It is cleared at the start of every Do, so its contents are
	/// only valid until the next message.
	/// </summary>
	private List<int> ids = new List<int>();

	//-------------------------------------------------------------------------------------------------------

	public ReceiveActionTurn() { }

	//-------------------------------------------------------------------------------------------------------

	public override void Init()
	{
		this.userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (this.userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		this.unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (this.unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		this.turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
		if (this.turnManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }
	}

	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		this.gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (this.gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
	}

	//-------------------------------------------------------------------------------------------------------

	// 턴 시작 : 턴을 가진 계정, 턴 시간(초), 뽑은 카드 수, (카드 아이디, 카드 종류) * 카드 수
	public override void Do(SP2Packet respond)
	{
		if (this.unitManager == null || this.userManager == null || this.turnManager == null || this.gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		int account = respond.PopInt();
		int turnTime = respond.PopInt();
		int drawCount = respond.PopInt();

		// DrawCardWnd가 아이디로 유닛을 찾으므로 손패 유닛을 먼저 만든다.
		this.ids.Clear();
		for (int index = 0; index < drawCount; index++)
		{
			int id = respond.PopInt();
			Identifier.Type type = (Identifier.Type)respond.PopInt();

			// A card id of 0 creates no unit but is still added to ids and passed to TurnManager.
			this.CreateUnit(account, id, type);
			this.ids.Add(id);
		}

		this.turnManager.Turn(account, this.ids, turnTime);

		// Controls are disabled whenever the turn belongs to an account other than MyAccount and
		// enabled on my own turn.
		this.gameWnd.TheDisableFrameWnd.OperatingDisable(account != this.userManager.MyAccount);
	}

	// 손패 유닛 : 보이지 않는 곳에 만들어 손패 상태로 둔다.
	protected void CreateUnit(int account, int id, Identifier.Type type)
	{
		if (id == 0) { return; }

		// A null result is logged and nothing else happens. On success the object is deactivated
		// and marked Hand, so it stays off the field until it is played.
		Identifier unit = this.unitManager.CreateUnit(type, account, -1, id);
		if (unit == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		MonoSingleton<UtilManager>.Instance.SetActiveObject(unit.transform, false);
		unit.TheState = Identifier.State.Hand;
	}
}
