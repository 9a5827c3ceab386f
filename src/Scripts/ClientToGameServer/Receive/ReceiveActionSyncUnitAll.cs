/*
 * Brings client units in line with a server snapshot. Init caches the UnitManager and InitWnd
 * caches the GameWnd, and Do does nothing until both are set. For each unit entry, Do moves the
 * unit's map slot and model if its tile differs, then overwrites attack, health and move and
 * recolours the field label. An entry with an unknown id is logged and skipped, and the remaining
 * entries are still processed.
 */
using UnityEngine;

public class ReceiveActionSyncUnitAll : ReceiveAction {
	private UnitManager unitManager;

	private GameWnd gameWnd;

	//-------------------------------------------------------------------------------------------------------

	public ReceiveActionSyncUnitAll() { }

	//-------------------------------------------------------------------------------------------------------

	public override void Init()
	{
		this.unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (this.unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}

	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		this.gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (this.gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
	}

	//-------------------------------------------------------------------------------------------------------

	// ServerSyncUnit의 목록 : 유닛 수, (아이디, 공격력, 체력, 이동력, 맵 인덱스) * 유닛 수
	public override void Do(SP2Packet respond)
	{
		if (this.unitManager == null || this.gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		int count = respond.PopInt();
		for (int index = 0; index < count; index++)
		{
			// All five fields are read before the id lookup, so skipping an unknown unit with
			// continue still leaves the packet at the start of the next entry.
			int id = respond.PopInt();
			int attack = respond.PopInt();
			int health = respond.PopInt();
			int move = respond.PopInt();
			int mapIndex = MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(respond.PopInt());

			Identifier identifier = this.unitManager.Id.Find(id);
			if (identifier == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); continue; }

			this.CorrectMapIndex(identifier, health, mapIndex);
			this.CorrectAbility(identifier, attack, health, move);
		}
	}

	/// <summary>
	/// Only a living unit on the field whose tile has changed is moved. The map index table is
	/// updated first and PositionCorrector then places the model, so a failed table change leaves
	/// the model where it was.
	/// </summary>
	private void CorrectMapIndex(Identifier identifier, int health, int mapIndex)
	{
		if (health <= 0) { return; }
		if (identifier.TheState != Identifier.State.Field) { return; }
		if (identifier.MapIndex == mapIndex) { return; }

		if (this.unitManager.MapIndex.Change(identifier.MapIndex, mapIndex) == false) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		PositionCorrector correct = identifier.GetComponent<PositionCorrector>();
		if (correct == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		correct.Do();
	}

	private void CorrectAbility(Identifier identifier, int attack, int health, int move)
	{
		// Only a health of exactly zero skips the update.
		if (health == 0) { return; }

		Ability ability = identifier.GetComponent<Ability>();
		if (ability == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		ability.CurrentAttack = attack;
		// Health and move are applied as differences from the current values. For example, current
		// health 5 and server health 3 gives AddHealth(-2).
		ability.AddHealth(health - ability.CurrentHealth);
		ability.AddMove(move - ability.CurrentMove);
		this.gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);

		// The label colour compares current attack with the base Attack: equal is white, higher is
		// green and lower is red.
		if (ability.CurrentAttack == ability.Attack) { this.gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.white); }
		else if (ability.CurrentAttack > ability.Attack) { this.gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.green); }
		else { this.gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.red); }
	}
}
