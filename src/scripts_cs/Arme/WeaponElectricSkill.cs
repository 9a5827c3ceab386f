/*
 * Electric skill orb that flies straight toward a fixed point just above the target and, on
 * collision, damages the enemies around it. OnInit caches the unit, buff, weapon and log managers.
 * OnFire places the orb at the attacker's Object/Skill child with the attacker's rotation and
 * captures the target point. Each fixed step moves the orb at speed 5, or removes it if the target
 * is gone or dead. Collide runs the splash and then removes the orb. The splash skips off-map
 * tiles, empty tiles, allies, the centre target and units with the IceQueen buff.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponElectricSkill : Weapon
{
	/// <summary>
	/// Height added above the target's base to get the aim point, in world units.
	/// </summary>
	private const float OffsetY = 0.5f;

	private float speed;

	// cache
	private UnitManager unitManager;
	private BuffManager buffManager;
	private WeaponManager weaponManager;
	private PlayLogger playLogger;
	
	private Vector3 attackedPosition = Vector3.zero;
	
	
	protected override void SetType()
	{
		type = Type.ElectricSkill;
	}

	protected override void OnInit()
	{
		unitManager = UtilManager.Instance.FindComponent<UnitManager>("UnitManager");
		if(unitManager == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}

		buffManager = UtilManager.Instance.FindComponent<BuffManager>();
		if(buffManager == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}

		weaponManager = UtilManager.Instance.FindComponent<WeaponManager>("WeaponManager");
		if(weaponManager == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}

		playLogger = UtilManager.Instance.FindComponent<PlayLogger>("PlayLogger");
		if(playLogger == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}
	
		speed = 5;
	}

	protected override void OnFire()
	{
		Transform weaponTransform = identifier.transform.FindChild("Object/Skill");
		if(weaponTransform == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}
		transform.position = weaponTransform.position;

		transform.eulerAngles = identifier.transform.eulerAngles;

		attackedPosition = identifierAttacked.transform.position;
		// The target point is captured once here and is not refreshed during flight.
		attackedPosition.y = identifierAttacked.transform.position.y + OffsetY;
	}
	
	protected override void OnFixedUpdate()
	{
		// 죽으면 끝
		if(identifierAttacked == null || identifierAttacked.TheState == Identifier.State.Die)
		{
			ClearLive();
			return;
		}

		// Moves at most speed × fixedDeltaTime per step and never overshoots the point. For
		// example, 5 × 0.02 moves 0.1 units.
		transform.position = Vector3.MoveTowards(transform.position, attackedPosition, Time.fixedDeltaTime * speed);
	}

	public override void Collide()
	{
		Explosion();
		ClearLive();
	}

	private void Explosion()
	{
		// The splash pattern is taken from the attacker's Ability and centred on the target's
		// tile.
		Ability ability = unitManager.FindAbility(identifier.Id);
		if(ability == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}

		IList<Coordinate> coordinateList = ability.GetSkillExplosionCoordinates();
		if(coordinateList == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}

		Coordinate coordinate = new Coordinate();
		coordinate.SetCoordinate(identifierAttacked.MapIndex);

		foreach(var item in coordinateList)
		{
			if(MapManager.IsOutMap(item.PlusX(coordinate.X), item.PlusY(coordinate.Y)))
			{
				continue;
			}

			int mapIndex = item.PlusMapIndex(coordinate);
			Identifier fireAttackedIdentifier = unitManager.MapIndex.Find(mapIndex);
			if(fireAttackedIdentifier == null)
			{
				continue;
			}
			
			// 팀이 동일하면 continue
			if(fireAttackedIdentifier.TheTeam == identifier.TheTeam)
			{
				continue;
			}

			// 폭중심은 제외
			if(fireAttackedIdentifier.Id == identifierAttacked.Id)
			{
				// Only the units around the centre are hit by this loop; the centre target itself
				// is skipped.
				continue;
			}

			// 저항자는 제외
			if(buffManager.IsHaveType(fireAttackedIdentifier, Buff.Type.IceQueen) == true)
			{
				continue;
			}

			// Each remaining enemy takes an immediate SkillExplosion01 hit with this orb as the
			// source transform. Its damage is logged for the attacker.
			WeaponManager.ReturnValue value = weaponManager.Fire(identifier, fireAttackedIdentifier, Kind.SkillExplosion01, MaxFireBackCount, transform, WeaponManager.FireState.Immediate);
			playLogger.LogAttack(identifier, value.damage);
		}
	}
}
