/*
 * Applies a respawn message from the server. It reads an account and a count, then for each unit
 * reads a serial and a type, damages that account's leader, creates the unit, passes it to the
 * respawn manager and moves one count from grave to hand in the quantity display. When the account
 * is not the local player, a notice is shown whose text depends on whether any unit came back.
 * unitManager and userManager come from the base class, so Init calls base.Init before its own
 * lookups.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReceiveActionRespawn : ReceiveActionTurn {
	private enum SubType { Succeed, Error }

	private WeaponManager weaponManager;
	private PlayLogger playLogger;

	private RespawnManager respawnManager;

	private GameWnd gameWnd;

	//-------------------------------------------------------------------------------------------------------

	public ReceiveActionRespawn() { }

	//-------------------------------------------------------------------------------------------------------

	public override void Init()
	{
		// Runs first so the inherited managers used in Do are set before this class's lookups.
		base.Init();

		this.weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
		if (this.weaponManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		this.playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if (this.playLogger == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		this.respawnManager = MonoSingleton<UtilManager>.Instance.FindComponent<RespawnManager>("RespawnManager");
		if (this.respawnManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }
	}

	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		this.gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (this.gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
	}

	//-------------------------------------------------------------------------------------------------------

	public override void Do(SP2Packet respond)
	{
		// A failed lookup in Init stops it early and leaves the later fields null, so Do logs and
		// returns instead of reading the packet.
		if (this.unitManager == null || this.userManager == null || this.weaponManager == null || this.playLogger == null || this.respawnManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		int attacker = respond.PopInt();
		// The packet then holds respawnCount pairs of serial and type, read in that order; a count
		// of zero or less skips the loop.
		int respawnCount = respond.PopInt();

		Identifier.Team team = Identifier.Team.My;
		// Any account other than the opponent's, including one that matches neither player, is
		// shown on the My team.
		if (this.userManager.OpponentAccount == attacker) { team = Identifier.Team.Opponent; }

		for (int index = 0; index < respawnCount; index++)
		{
		    int serial = respond.PopInt();
		    Identifier.Type type = (Identifier.Type)respond.PopInt();

		    // The leader is hit once per respawned unit, so a count of three fires at it three
		    // times.
		    this.DamageLeader(attacker);
		    this.CreateUnit(attacker, serial, type);

		    this.respawnManager.RespawnUnit(serial);
		    // Each unit moves exactly one from grave to hand for the chosen team.
		    this.gameWnd.TheQuantityInfoWnd.GraveToHand(team, 1);
		}

		if (this.userManager.MyAccount != attacker)
		{
		    // A count below one picks the first text and any other count picks the second; 25 is
		    // passed to the notice window unchanged.
		    if (respawnCount < 1) { this.gameWnd.TheNoticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionRespawn_Do01), 25); }
			else { this.gameWnd.TheNoticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionRespawn_Do02), 25); }
		}
	}

	/// <summary>
	/// Walks all identifiers and fires Skill01 from the first leader owned by the account at
	/// itself, with int.MaxValue and the Immediate state, then logs the returned damage. Null
	/// entries and other accounts' units are skipped, and the break limits it to one leader. If no
	/// leader matches, nothing is fired or logged.
	/// </summary>
	private void DamageLeader(int account)
	{
		Dictionary<int, Identifier>.Enumerator enumerator = this.unitManager.Id.GetIdentifiers();
		while (enumerator.MoveNext())
		{
			Identifier id = enumerator.Current.Value;
			if (id == null) { continue; }
			if (id.Account != account) { continue; }

			if (!id.IsLeader()) { continue; }
			WeaponManager.ReturnValue result = this.weaponManager.Fire(id, id, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);
			this.playLogger.LogAttack(id, result.damage);

			break;
		}
	}
}
