/*
 * Moves a unit onto this item's tile along an arc, then ends the item. Assigning TheJumper stores
 * the unit and arms ActionJump, and each OnUpdate runs one step of a small state machine.
 * ActionJump moves the unit's map index onto this tile and starts the ArcMover. ProcessJump then
 * follows the arc frame by frame, keeping the field UI in step, snaps the unit to the tile, plays
 * an effect, syncs and logs. A missing reference or a failed step calls ClearLive and drops back
 * to None.
 */
using UnityEngine;

//***********************************************************
// ItemJumper
// 점퍼가 스킬로 놓는 스프링 (SkillJumper). 점퍼(TheJumper)가 스프링 타일로 뛰어오르고,
// 내려앉으면 스프링은 사라진다.
//***********************************************************
public class ItemJumper : Item
{
	private const float Speed = 10.0f;

	private enum State
	{
		None,
		ActionJump,
		ProcessJump,
	}

	private State state = State.None;
	private Identifier identifierJumper = null;
	private ArcMover arcMover = new ArcMover();

	private GameWnd gameWnd = null;
	private UnitManager unitManager = null;
	private EffectManager effectManager = null;
	private PlayLogger playLogger = null;

	/// <summary>
	/// Write-only. Assigning a unit starts the jump on the next OnUpdate, and the jump only goes
	/// ahead if OnInit found the managers.
	/// </summary>
	public Identifier TheJumper
	{
		set
		{
			identifierJumper = value;
			state = State.ActionJump;
		}
	}

	protected override void SetType()
	{
		identifier.TheType = Identifier.Type.ItemJumper;
	}

	protected override void OnInit(int theOwnerId)
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }

		playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if (playLogger == null) { MonoSingleton<CLog>.Instance.ErrorLog(5); return; }
	}

	protected override void OnUpdate()
	{
		if (state == State.ActionJump)
		{
			OnActionJump();
		}
		else if (state == State.ProcessJump)
		{
			OnProcessJump();
		}
	}

	private void OnActionJump()
	{
		// The jumper must still be on the field (State.Field); otherwise the item ends without
		// moving anyone.
		if (identifierJumper == null || unitManager == null || identifierJumper.TheState != Identifier.State.Field)
		{
			ClearLive();
			state = State.None;
			return;
		}

		// 스프링 타일로 옮긴다.
		if (unitManager.MapIndex.Change(identifierJumper.MapIndex, identifier.MapIndex) == false)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			ClearLive();
			state = State.None;
			return;
		}

		// Called right after the map index change and before the arc is set up.
		identifierJumper.UpdateDepartureMapIndex();

		// The arc runs from the jumper's current transform to this item's position, at Speed.
		arcMover.SetInfo(identifierJumper.transform, transform.position, Speed, false);

		state = State.ProcessJump;
	}

	private void OnProcessJump()
	{
		if (identifierJumper == null || gameWnd == null || effectManager == null || playLogger == null)
		{
			ClearLive();
			state = State.None;
			return;
		}

		// The field UI is moved to the jumper's in-between position on every frame of the arc,
		// before the Update check.
		gameWnd.TheFieldUnitWnd.SetPosition(identifierJumper.Id, identifierJumper.transform.position);

		// While Update returns true, the state stays ProcessJump and this step repeats on the next
		// frame. Only a false return falls through to finishing.
		if (arcMover.Update() == true) { return; }

		// On arrival the unit is placed exactly on the item's position, wherever the arc's last
		// step left it, and the UI is moved once more to match.
		identifierJumper.transform.position = transform.position;
		gameWnd.TheFieldUnitWnd.SetPosition(identifierJumper.Id, identifierJumper.transform.position);

		effectManager.Create(Effect.Type.JumperSkill02, identifierJumper.transform);

		SendSyncUnit(identifierJumper);
		playLogger.LogItem(identifier);

		ClearLive();
		state = State.None;
	}
}
