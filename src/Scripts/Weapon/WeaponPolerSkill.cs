/*
 * A skill projectile that knocks its target further away from the shooter on the map grid. It
 * flies from the weapon point toward the target, and Collide checks the BuffManager before
 * switching to ActionPrepare. ActionPrepare computes and reserves the destination cell, then
 * ProcessPush slides the target there and clears the weapon. A leader target, a cell outside the
 * map or an occupied cell ends the weapon without moving anyone.
 */
using UnityEngine;
public class WeaponPolerSkill : Weapon
{
	/// <summary>
	/// None is the state before OnFire; ProcessMove ends only when Collide moves the state on.
	/// </summary>
	private enum SubState : int
	{
		None,
		ProcessMove,
		ActionPrepare,
		ProcessPush
	}
	private const float PushSpeed = 3f;

	private float speed;

	/// <summary>
	/// Destination cell index, computed in ActionPrepare and used by ChangeMapIndex.
	/// </summary>
	private int mapIndex;

	private Vector3 attackedPosition = Vector3.zero;

	private Vector3 destPosition = Vector3.zero;

	private WeaponPolerSkill.SubState subState;

	private UnitManager unitManager;

	private BuffManager buffManager;
	protected override void SetType()
	{
		this.type = Weapon.Type.PolerSkill;
	}

	protected override void OnInit()
	{
		this.unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (this.unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		this.buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
		if (this.buffManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		this.speed = 10f;
	}

	protected override void OnFire()
	{
		Transform transform = this.identifier.transform.FindChild("Object/Weapon");
		if (transform == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		base.transform.position = transform.position;
		base.transform.eulerAngles = this.identifier.transform.eulerAngles;
		this.attackedPosition = this.identifierAttacked.transform.position;
		this.attackedPosition.y = base.transform.position.y;
		this.subState = WeaponPolerSkill.SubState.ProcessMove;
	}

	protected override void OnFixedUpdate()
	{
		if (this.subState == WeaponPolerSkill.SubState.ProcessMove)
		{
			this.OnProcessMove();
			return;
		}
		if (this.subState == WeaponPolerSkill.SubState.ActionPrepare)
		{
			this.OnActionPrepare();
		}
		else
		{
			if (this.subState == WeaponPolerSkill.SubState.ProcessPush)
			{
				this.OnProcessPush();
			}
		}
	}

	private void OnProcessMove()
	{
		if (this.identifierAttacked == null)
		{
			this.ClearLive();
			return;
		}
		base.transform.position = Vector3.MoveTowards(base.transform.position, this.attackedPosition, Time.fixedDeltaTime * this.speed);
	}

	private void OnActionPrepare()
	{
		if (this.identifierAttacked == null)
		{
			this.ClearLive();
			return;
		}
		if (this.identifierAttacked.IsLeader())
		{
			this.ClearLive();
			return;
		}
		// The push repeats the shooter-to-target offset beyond the target. For example, a shooter
		// at (2, 3) and a target at (3, 3) give an offset of (1, 0) and a destination of (4, 3); a
		// target two cells away is pushed two cells.
		int num = MapManager.GetX(this.identifierAttacked.MapIndex) - MapManager.GetX(this.identifier.MapIndex);
		int num2 = MapManager.GetY(this.identifierAttacked.MapIndex) - MapManager.GetY(this.identifier.MapIndex);
		// When both units share a cell there is no direction, so nothing is pushed.
		if (num == 0 && num2 == 0)
		{
			this.ClearLive();
			return;
		}
		int x = MapManager.GetX(this.identifierAttacked.MapIndex) + num;
		int y = MapManager.GetY(this.identifierAttacked.MapIndex) + num2;
		if (MapManager.IsOutMap(x, y))
		{
			this.ClearLive();
			return;
		}
		this.mapIndex = MapManager.GetMapIndex(x, y);
		if (!this.unitManager.MapIndex.IsEmpty(this.mapIndex))
		{
			this.ClearLive();
			return;
		}
		// Grid x and y map directly to world x and z, at height 0.
		this.destPosition = new Vector3((float)x, 0f, (float)y);
		// The occupancy map moves to the new cell at once, before the target visibly slides there.
		this.ChangeMapIndex();
		this.subState = WeaponPolerSkill.SubState.ProcessPush;
	}

	private void ChangeMapIndex()
	{
		if (this.unitManager == null || this.identifierAttacked == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		if (!this.unitManager.MapIndex.Change(this.identifierAttacked.MapIndex, this.mapIndex))
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			this.ClearLive();
			return;
		}
		this.identifierAttacked.UpdateDepartureMapIndex();
	}

	private void OnProcessPush()
	{
		if (this.identifierAttacked == null)
		{
			this.ClearLive();
			return;
		}
		// Each step covers fixedDeltaTime times 3 of the remaining distance, for example 0.06 at a
		// 0.02 s step. The slide eases out and snaps into place once UtilManager.IsEqual reports
		// the positions equal.
		Vector3 vector = Vector3.Lerp(this.identifierAttacked.transform.position, this.destPosition, Time.fixedDeltaTime * 3f);
		if (!MonoSingleton<UtilManager>.Instance.IsEqual(vector, this.destPosition))
		{
			this.identifierAttacked.transform.position = vector;
		}
		else
		{
			this.identifierAttacked.transform.position = this.destPosition;
			this.ClearLive();
		}
	}

	public override void Collide()
	{
		if (this.buffManager == null || this.identifierAttacked == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		// Targets the BuffManager marks as not pushable, or not movable by weapons, stay where
		// they are.
		if (!this.buffManager.IsCanPush(this.identifierAttacked.Id))
		{
			this.ClearLive();
			return;
		}
		if (!this.buffManager.IsMoveByWeapon(this.identifierAttacked.Id))
		{
			this.ClearLive();
			return;
		}
		this.subState = WeaponPolerSkill.SubState.ActionPrepare;
	}
}
