/*
 * Moves a set of units to new map cells as a relocation spell: each unit is animated along an arc,
 * and then the new positions are committed. A caller passes id/destination pairs to
 * SetIdsAndMapIndexes, which starts a per-frame state machine driven by OnUpdate. The machine
 * creates movers, reassigns map indexes, and plays the arcs until they stop or a time limit
 * passes. After a fixed pause it repositions the UI markers, sends sync messages and calls End.
 * The field unit window is hidden in OnFire and shown again in OnEnd, and every stage reads the
 * shared mapIndexes dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagicRelocation : Magic
{
	//***********************************************************
	// Contants
	//***********************************************************

	private const float WaitTime = 7f;		// Wait(s)
	/// <summary>
	/// Pause in seconds, counted from when movement stops (or times out), before the result is
	/// applied and End is called.
	/// </summary>
	private const float Length = 1.7f;		// (s)

	//***********************************************************
	// Enums
	//***********************************************************

	private enum SubState
	{
		/// <summary>
		/// Stages run in the order ActionAddMovers, ActionUpdate, ProcessMove, ProcessTime; the
		/// numeric values do not follow that order, and None means nothing has been handed over
		/// yet.
		/// </summary>
		None = 0,
		ActionAddMovers = 1,
		ProcessMove = 2,
		ProcessTime = 3,
		ActionUpdate = 4
	}

	//***********************************************************
	// Fields
	//***********************************************************

	// Time
	private float lapse = 0f;

	/// <summary>
	/// Stays None until SetIdsAndMapIndexes runs, so OnUpdate does nothing before data arrives.
	/// </summary>
	private SubState subState = SubState.None;

	// List
	private List<ArcMoverAccelerationOfGravity> movers = new List<ArcMoverAccelerationOfGravity>();
	/// <summary>
	/// Keyed by unit id, so each unit appears once, and Dictionary.Add throws if the input repeats
	/// an id; every stage below uses the value as the destination map index.
	/// </summary>
	private Dictionary<int, int> mapIndexes = new Dictionary<int, int>();		// [Key], [Value] : Id(Unit), From(MapIndex)

	// Refer
	private MapManager mapManager = null;
	private GameWnd gameWnd = null;
	private ItemManager itemManager = null;

	//***********************************************************
	// Funtions
	//***********************************************************

	protected override void SetType ()
	{
		type = Type.Relocation;
	}

	/// <summary>
	/// Each lookup returns on failure, so a missing MapManager also leaves gameWnd and itemManager
	/// unset; the later stages check these for null.
	/// </summary>
	protected override void OnInit ()
	{
		// MapManager
		mapManager = UtilManager.Instance.FindComponent<MapManager>("MapManager");
		if(mapManager == null) { CLog.Instance.ErrorLog(1); return; }

		// GameWnd
		TopWnd topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null) { CLog.Instance.ErrorLog(2); return; }

		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if(gameWnd == null) { CLog.Instance.ErrorLog(3); return; }

		// ItemManager
		itemManager = UtilManager.Instance.FindComponent<ItemManager>("ItemManager");
		if(itemManager == null) { CLog.Instance.ErrorLog(4); return; }
	}

	protected override void SetArguments ()
	{

	}

	/// <summary>
	/// If the main camera has no AnimatorMainCamera, this logs and returns after the field unit
	/// window has already been hidden.
	/// </summary>
	protected override void OnFire ()
	{
		// Hide
		gameWnd.TheFieldUnitWnd.Hide();

		// Show
		UtilManager.Instance.SetActiveObject(transform, true);

		// Battle
		AnimatorMainCamera animatorMainCamera = Camera.main.GetComponent<AnimatorMainCamera>();
		if(animatorMainCamera == null) { CLog.Instance.ErrorLog(); return; }

		animatorMainCamera.PlayAnimation(AnimatorMainCamera.State.Relocation);
	}

	/// <summary>
	/// Expects a flat list of pairs, [id, index, id, index, ...]: [7, 12, 9, 3] sends unit 7 to
	/// cell 12 and unit 9 to cell 3. An odd count is rejected before any state changes.
	/// </summary>
	public void SetIdsAndMapIndexes (List<int> relocationIdsAndMapIndexs)
	{
		if(relocationIdsAndMapIndexs.Count % 2 == 1) { CLog.Instance.ErrorLog(); return; }

		for(int id = 0; id < relocationIdsAndMapIndexs.Count; id += 2)
		{
			mapIndexes.Add(relocationIdsAndMapIndexs[id], relocationIdsAndMapIndexs[id + 1]);
		}

		// Setting the stage here is what starts the per-frame processing in OnUpdate.
		subState = SubState.ActionAddMovers;
	}

	/// <summary>
	/// Runs exactly one stage per call; each stage sets the next one itself.
	/// </summary>
	protected override void OnUpdate ()
	{
		if(subState == SubState.ActionAddMovers)
		{
			OnActionAddMovers();
		}
		else if(subState == SubState.ActionUpdate)
		{
			OnActionUpdate();
		}
		else if(subState == SubState.ProcessMove)
		{
			OnProcessMove();
		}
		else if (subState == SubState.ProcessTime)
		{
			OnProcessTime();
		}
	}

	// ActionAddMovers
	private void OnActionAddMovers ()
	{
		// Returns without advancing the stage, so the same work is retried on the next frame.
		if(unitManager == null || mapManager == null) { return; }

		foreach(KeyValuePair<int, int> info in mapIndexes)
		{
			// FromMapIndex
			Identifier theUnit = unitManager.Id.Find(info.Key);
			// A pair that fails here gets no mover, but it stays in mapIndexes and the later
			// stages still process it.
			if(theUnit == null) { CLog.Instance.ErrorLog(1); continue; }

			// ToMapIndex
			Identifier theToMap = mapManager.FindIdentifier(info.Value);
			if(theToMap == null) { CLog.Instance.ErrorLog(2); continue; }

			ArcMoverAccelerationOfGravity theArcMoverAccelerationOfGravity = new ArcMoverAccelerationOfGravity();
			// The mover drives the unit's transform toward the world position of the destination
			// cell.
			theArcMoverAccelerationOfGravity.SetInfo(theUnit.transform, theToMap.transform.position, 5f, 0.45f);
			movers.Add(theArcMoverAccelerationOfGravity);
		}

		// Advances after a single pass even when some pairs were skipped.
		subState = SubState.ActionUpdate;
	}

	// ActionUpdate
	private void OnActionUpdate ()
	{
		// Commits the logical map positions in one go, before the arc animation is played.
		if(unitManager == null) { return; }

		foreach(KeyValuePair<int, int> info in mapIndexes)
		{
			// Refer
			Identifier theUnit = unitManager.Id.Find(info.Key);
			if(theUnit == null) { CLog.Instance.ErrorLog(1); continue; }

			// Check mapIndex
			CheckDestMapIndex(info.Value);

			// Change mapIndex
			if(unitManager.MapIndex.Change(theUnit.MapIndex, info.Value) == false)
			{
				// When the reassignment fails, the unit's departure index is left as it was.
				CLog.Instance.ErrorLog(2);
				continue;
			}
			// Refreshes the departure index only after the map index has changed, so it reflects
			// the new cell.
			theUnit.UpdateDepartureMapIndex();
		}

		// Starts the WaitTime clock that ProcessMove checks.
		lapse = Time.time;

		subState = SubState.ProcessMove;
	}

	/// <summary>
	/// If the destination cell is occupied, moves whatever is there to the index returned by
	/// GetNextInactiveMapIndexer, so the Change call that follows has a free target; an empty cell
	/// needs nothing.
	/// </summary>
	private void CheckDestMapIndex (int mapIndex)
	{
		if(unitManager == null) { return; }

		if(unitManager.MapIndex.IsEmpty(mapIndex))
		{
			return;
		}

		if(unitManager.MapIndex.Change(mapIndex, unitManager.GetNextInactiveMapIndexer()) == false)
		{
			CLog.Instance.ErrorLog();
			return;
		}
	}

	// ProcessMove
	private void OnProcessMove ()
	{
		// Timeout: if the arcs have not finished within WaitTime seconds, the method logs and
		// jumps to ProcessTime anyway, resetting lapse so the Length pause still follows.
		if(Time.time - lapse > WaitTime)
		{
			CLog.Instance.ErrorLog();
			
			subState = SubState.ProcessTime;
			
			lapse = Time.time;
			
			return;
		}

		// Every mover is updated each frame, and the stage holds while any one reports motion.
		// With no movers it advances on the first call.
		bool isMove = false;
		
		foreach(ArcMoverAccelerationOfGravity mover in movers)
		{
			if(mover.Update() == true)
			{
				isMove = true;
			}
		}
		
		if(isMove == true) { return; }

		// Resets the clock so the Length pause is measured from the moment motion stopped.
		lapse = Time.time;

		subState = SubState.ProcessTime;
	}

	// ProcessTime
	private void OnProcessTime ()
	{
		// Example: if motion ended at t=20.0, this returns until Time.time reaches 21.7.
		if(Time.time - lapse < Length) { return; }
		
		// The order is UI positions, then sync, then End, which triggers OnEnd and shows the
		// window again.
		RepositionUI();

		SendSyncUnits();
		
		End();
	}

	/// <summary>
	/// Places each unit's field UI marker at the unit's current transform position; units that can
	/// no longer be found are skipped silently.
	/// </summary>
	private void RepositionUI ()
	{
		if(unitManager == null || gameWnd == null) { CLog.Instance.ErrorLog(); return; }

		foreach(KeyValuePair<int, int> info in mapIndexes)
		{
			// Refer
			Identifier theUnit = unitManager.Id.Find(info.Key);

			if(theUnit == null) { continue; }

			// Show
			gameWnd.TheFieldUnitWnd.SetPosition(theUnit.Id, theUnit.transform.position);
		}
	}

	/// <summary>
	/// Sends a sync for each relocated unit unless its new cell holds another team's move item.
	/// </summary>
	private void SendSyncUnits ()
	{
		if(unitManager == null) { return; }

		foreach(KeyValuePair<int, int> info in mapIndexes)
		{
			Identifier theUnit = unitManager.Id.Find(info.Key);
			if(theUnit == null) { continue; }

			if(IsExistMoveItem(theUnit.MapIndex, theUnit.TheTeam) == false)
			{
				SendSyncUnit(theUnit.Id, theUnit.MapIndex);
			}
		}
	}

	/// <summary>
	/// Returns true only when an item exists at the cell, belongs to a different team and reports
	/// IsMoveItem; any missing piece gives false.
	/// </summary>
	private bool IsExistMoveItem (int mapIndex, Identifier.Team theTeam)
	{
		if(itemManager == null) { return false; }

		Identifier theItem = itemManager.FindIdentifier(mapIndex);
		if(theItem == null) { return false; }

		if(theTeam == theItem.TheTeam) { return false; }

		Item item = theItem.GetComponent<Item>();
		if(item == null) { CLog.Instance.ErrorLog(); return false; }

		return item.IsMoveItem();
	}

	/// <summary>
	/// Shows the window that OnFire hid; nothing happens if gameWnd was never found.
	/// </summary>
	protected override void OnEnd ()
	{
		if(gameWnd == null) { return; }

		gameWnd.TheFieldUnitWnd.Show();
	}
}
