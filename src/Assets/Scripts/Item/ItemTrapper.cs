/*
 * A board item that, once picked up by a unit of another team, turns toward a free tile on that
 * unit's team leader X line, throws the unit there along an arc, then releases a pre-fired skill
 * hit on it. OnInit fires the owner's Skill01 weapon in a suspended state and keeps its fireId,
 * and OnUpdate then drives the State machine each frame. The first ProcessRotation pass only faces
 * the tile set by RotateToSummon and stops at None, because identifierTile is still null.
 * OnAcquire restarts the machine at ActionPrepare, which goes through ProcessRotation,
 * ProcessStartAnimation, ActionUpdate, ProcessMove, ActionDamaged and ProcessEnd in that order.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemTrapper : Item
{
	/// <summary>
	/// Used both as the Slerp rate in OnProcessRotation and as the ArcMover speed when throwing the
	/// receiver.
	/// </summary>
	protected const float Speed = 10.0f;

	protected enum State
	{
		None,
		ProcessRotation,
		ActionPrepare,
		ProcessStartAnimation,
		ProcessMove,
		ActionUpdate,
		ActionDamaged,
		ProcessEnd
	};
	/// <summary>
	/// Destination tile chosen by ComputeTargetTile; while it is null, a finished rotation stops
	/// the machine instead of starting the throw.
	/// </summary>
	protected Identifier identifierTile = null;

	protected State state = State.None;
	protected AnimatorItem animatorItem = null;

	protected GameWnd    gameWnd    = null;

	protected UnitManager unitManager = null;
	protected UserManager userManager = null;
	protected MapManager  mapManager  = null;
	protected WeaponManager weaponManager = null;
	protected PlayLogger    playLogger = null;	
	protected Selector selector = null;
	protected ItemManager itemManager = null;

	/// <summary>
	/// Id of the suspended weapon fired in SetFireId, -1 until then; ActionDamaged re-fires it,
	/// ProcessEnd waits for it to disappear, and ClearWeapon ends it when live runs out.
	/// </summary>
	protected int fireId = -1;

	/// <summary>
	/// Point the item turns toward: the tile from RotateToSummon at first, then the chosen
	/// destination tile.
	/// </summary>
	protected Vector3 rotatePosition = Vector3.zero;

	protected ArcMover arcMover = new ArcMover();

	public ItemTrapper()
	{

	}

	protected override void SetType()
	{
		identifier.TheType = Identifier.Type.ItemTrapper;
	}

	/// <summary>
	/// Each lookup returns early with its own log code, so a failure leaves the later fields null
	/// and the state at None; the state handlers null-check these fields for that reason.
	/// </summary>
	protected override void OnInit(int theOwnerId)
	{
		animatorItem = GetComponent<AnimatorItem>();
		if (animatorItem == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		TopWnd theTopWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (theTopWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		gameWnd = theTopWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}

		mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
		if (mapManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}

		weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
		if (weaponManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			return;
		}

		playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if (playLogger == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(8);
			return;
		}

		selector = MonoSingleton<UtilManager>.Instance.FindComponent<Selector>("Selector");
		if (selector == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(9);
			return;
		}

		itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
		if (itemManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(10);
			return;
		}

		// Has to run after the lookups above, since SetFireId reads unitManager, weaponManager and
		// playLogger.
		SetFireId(theOwnerId);

		ownerId = theOwnerId;

		state = State.ProcessRotation;
	}

	protected virtual void SetFireId(int theOwnerId)
	{
		if (unitManager == null || weaponManager == null || playLogger == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		Identifier theIdentifier = unitManager.Id.Find(theOwnerId);
		// Fired with no target and the Suspend state, so the returned damage is logged now while
		// the hit itself waits for ReFire in OnActionDamaged.
		WeaponManager.ReturnValue theReturnValue = weaponManager.Fire(theIdentifier, null, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Suspend);
		fireId = theReturnValue.fireId;
		playLogger.LogAttack(theIdentifier, theReturnValue.damage);
	}

	/// <summary>
	/// Picks index 0 of the item's own row, or index 5 when the account moves first. For example,
	/// with a map width of 8 and MapIndex 19, integer division gives row start 16, so the tile is
	/// 16 or 21.
	/// </summary>
	public void RotateToSummon(int account)
	{
		int theIndex = 0;
		User.TurnOrder theTurnOrder = userManager.GetTurnOrder(account);
		if (theTurnOrder == User.TurnOrder.First)
		{
			theIndex = 5;
		}

		int theMapIndex = (identifier.MapIndex / MapManager.Width) * MapManager.Width + theIndex;

		Identifier theIdentifier = mapManager.FindIdentifier(theMapIndex);
		if (theIdentifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		rotatePosition = theIdentifier.transform.position;
	}

	protected override void OnUpdate()
	{
		if (state == State.ProcessRotation)
		{
			OnProcessRotation();
		}
		else if (state == State.ActionPrepare)
		{
			OnActionPrepare();
		}
		else if (state == State.ProcessStartAnimation)
		{
			OnProcessStartAnimation();
		}
		else if (state == State.ActionUpdate)
		{
			OnActionUpdate();
		}
		else if (state == State.ProcessMove)
		{
			OnProcessMove();
		}
		else if (state == State.ActionDamaged)
		{
			OnActionDamaged();
		}
		else if (state == State.ProcessEnd)
		{
			OnProcessEnd();
		}
	}

	/// <summary>
	/// Slerps by deltaTime * Speed each frame; Unity compares quaternions approximately, so the
	/// else branch runs once the remaining turn is negligible.
	/// </summary>
	protected void	OnProcessRotation()
	{
		Quaternion direction = Quaternion.LookRotation(rotatePosition - transform.position, Vector3.up);
		Quaternion rotation  = Quaternion.Slerp(transform.rotation, direction, Time.deltaTime * Speed);
		if (rotation != transform.rotation)
		{
			transform.rotation = rotation;
		}
		else
		{
			if (identifierTile == null)
			{
				state = State.None;
			}
			else
			{
				state = State.ProcessStartAnimation;
			}
		}
	}

	/// <summary>
	/// Stops if the receiver is gone or dead. With no free tile it shows a notice, clears the
	/// item's life and stops; otherwise it faces the tile and starts the Acquire animation before
	/// rotating.
	/// </summary>
	protected void OnActionPrepare()
	{
		if (identifierReceiver == null || unitManager == null || mapManager == null || identifierReceiver.TheState == Identifier.State.Die || selector == null)
		{
			state = State.None;
			return;
		}

		identifierTile = ComputeTargetTile();
		if (identifierTile == null)
		{
			gameWnd.TheNoticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.ItemTrapper_OnActionPrepare), 25);
			ClearLive();
			state = State.None;
			return;
		}
		rotatePosition = identifierTile.transform.position;

		selector.StopAimer();
		animatorItem.SetAnimation(AnimatorItem.Parameter.Acquire);
		state = State.ProcessRotation;
	}

	private Identifier ComputeTargetTile()
	{
		int theMapIndex = PushMapIndex();
		if (theMapIndex == -1)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return null;
		}
		return mapManager.FindIdentifier(theMapIndex);
	}

	/// <summary>
	/// Returns the first candidate index with no unit on it, or -1 when all six are taken.
	/// </summary>
	private int PushMapIndex()
	{
		List<int> thePushMapIndexes = new List<int>();
		int theLeaderMapIndex = MapManager.GetLeaderMapIndex(identifierReceiver.TheTeam);
		Coordinate theLeaderCoordinate = new Coordinate(theLeaderMapIndex);
		AddPushMapIndexes(ref thePushMapIndexes, theLeaderCoordinate);
		foreach (int theMapIndex in thePushMapIndexes)
		{
			if (unitManager.MapIndex.IsEmpty(theMapIndex) == false)
			{
				continue;
			}
			return theMapIndex;
		}
		return -1;
	}

	/// <summary>
	/// Adds the six tiles sharing the leader's X, ordered by Y from 0 to 5 when that X is 0,
	/// otherwise from 5 down to 0; a leader at X 3 gives (3,5), (3,4) through (3,0).
	/// </summary>
	private void AddPushMapIndexes(ref List<int> pushMapIndexes, Coordinate coordinateLeader)
	{
		const int NumberOfX = 6;
		for (int i = 0; i < NumberOfX; i++)
		{
			int theX = coordinateLeader.X;
			int theY = 0;
			if (theX == 0)
			{
				theY = i;
			}
			else
			{
				theY = NumberOfX - (i + 1);
			}
			int theMapIndex = MapManager.GetMapIndex(theX, theY);
			pushMapIndexes.Add(theMapIndex);
		}
	}

	protected void OnProcessStartAnimation()
	{
		if (animatorItem == null || identifierReceiver == null || identifierTile == null)
		{
			return;
		}
		// Waits frame by frame until the Acquire animation set in OnActionPrepare is playing, then
		// starts the arc from the receiver's transform to the tile.
		if (animatorItem.IsAnimation(AnimatorItem.State.Acquire) == false)
		{
			return;
		}
	
		arcMover.SetInfo(identifierReceiver.transform, identifierTile.transform.position, Speed, false);

		state = State.ActionUpdate;
	}

	protected void OnActionUpdate()
	{
		if (unitManager == null || identifierReceiver == null || identifierTile == null || playLogger == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Unit가 죽어있다면 종료.
		if (identifierReceiver == null || identifierReceiver.TheState == Identifier.State.Die)
		{
			state = State.None;
			return;
		}

		// 만약 이동할 곳이 없다면 다시 찾기.
		if (unitManager.MapIndex.Change(identifierReceiver.MapIndex, identifierTile.MapIndex) == false)
		{
			// Change returned false, so ActionPrepare picks another tile and the rotation and
			// animation run again.
			state = State.ActionPrepare;
			return;
		}

		// Reached only after the unit map has moved the receiver's index to the destination,
		// before the visual move starts.
		identifierReceiver.UpdateDepartureMapIndex();

		playLogger.LogItem(identifier);

		state = State.ProcessMove;
	}

	protected virtual void OnProcessMove()
	{
		if (gameWnd == null || identifierReceiver == null || identifierTile == null)
		{
			return;
		}

		// Unit이 죽어있다면 종료.
		if (identifierReceiver.TheState == Identifier.State.Die)
		{
			state = State.None;
			return;
		}

		// Keeps the receiver's field UI following it on every frame of the arc.
		gameWnd.TheFieldUnitWnd.SetPosition(identifierReceiver.Id, identifierReceiver.transform.position);

		// Update returns true while the arc is in progress; once it returns false the receiver is
		// snapped exactly onto the tile.
		if (arcMover.Update() == true)
		{
			return;
		}
		identifierReceiver.transform.position = identifierTile.transform.position;

		state = State.ActionDamaged;
	}

	protected void OnActionDamaged()
	{
		if (identifierReceiver == null || identifierReceiver.TheState == Identifier.State.Die || weaponManager == null)
		{
			ClearLive();
			return;
		}

		// The item is the source and the receiver the target of the hit suspended in SetFireId.
		weaponManager.ReFire(fireId, identifier, identifierReceiver);

		state = State.ProcessEnd;
	}

	/// <summary>
	/// Finishes only when the animation is at least 90% through and the re-fired weapon no longer
	/// exists, then syncs the receiver and clears the item.
	/// </summary>
	protected virtual void OnProcessEnd()
	{
		if (animatorItem == null || weaponManager == null || identifierReceiver == null)
		{
			return;
		}
		if (animatorItem.GetCurrentNormalizedTime() < 0.9f)
		{
			return;
		}
		if (weaponManager.Find(fireId) != null)
		{
			return;
		}

		SendSyncUnit(identifierReceiver);

		ClearLive();
		state = State.None;
	}

	/// <summary>
	/// At most one entry is removed per call, and the loop breaks after each Remove because
	/// changing the list inside foreach would break the enumerator. Same-team entries and entries
	/// past ItemTriggerInfo's five-second window are dropped; the first entry passing
	/// IsRightAcquire acquires the item.
	/// </summary>
	protected override void CheckAcquire()
	{
		if (identifier == null)
		{
			return;
		}
		foreach (ItemTriggerInfo theTriggerInfo in triggerInfos)
		{
			if (theTriggerInfo.TheIdentifier.TheTeam == identifier.TheTeam)
			{
				triggerInfos.Remove(theTriggerInfo);
				break;
			}
			if (theTriggerInfo.IsDone() == true)
			{
				triggerInfos.Remove(theTriggerInfo);
				break;
			}

			if (IsRightAcquire(theTriggerInfo.TheIdentifier) == false)
			{
				continue;
			}

			Acquire(theTriggerInfo.TheIdentifier);
			triggerInfos.Remove(theTriggerInfo);
			break;
		}
	}

	/// <summary>
	/// The acquire record for this tile is removed before the other checks, so a dead receiver or a
	/// running machine still uses it up; only a machine at None restarts at ActionPrepare.
	/// </summary>
	protected override bool OnAcquire()
	{
		if (itemAcquireManager == null || identifier == null || identifierReceiver == null)
		{
			return false;
		}
		if (itemAcquireManager.Have(identifier.MapIndex) == false)
		{
			return false;
		}
		itemAcquireManager.Remove(identifier.MapIndex);
		// Receiver가 죽었다면 종료.
		if (identifierReceiver.TheState == Identifier.State.Die)
		{
			ClearLive();
			return false;
		}
		if (state != State.None)
		{
			return false;
		}

		state = State.ActionPrepare;
		return true;
	}

	/// <summary>
	/// Counts down once per turn; at zero or below, the suspended weapon's life is cleared too.
	/// </summary>
	public override void ActionTurn()
	{
		live--;
		if (live > 0)
		{
			return;
		}
		ClearWeapon();
	}

	private void ClearWeapon()
	{
		if (weaponManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		// A weapon that has already ended is no longer found by fireId, and then there is nothing
		// to clear.
		Weapon theWeapon = weaponManager.Find(fireId);
		if (theWeapon == null)
		{
			return;
		}
		theWeapon.ClearLive();
	}

	public override void Clear()
	{
		ClearWeapon();
	}

	/// <summary>
	/// Formats the localized explanation with the remaining live count.
	/// </summary>
	public override string GetExplanation()
	{
		return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ItemTrapper_GetExplanation), live);
	}

	public override bool IsMoveItem()
	{
		return true;
	}
}
