/*
 * Catapult shell that flies in an arc to where the target stood at launch, spinning as it goes,
 * and then deals splash damage around the target's tile. OnInit caches the scene managers and sets
 * the speed. OnFireInit places the weapon at the attacker's Object/Weapon child and finds the
 * Object/WeaponCatapult child that OnFire needs. OnFire hides that child and starts the arc.
 * OnFixedUpdate then runs a two-state machine: ProcessMove until the arc ends, then
 * ActionExplosion, which plays the effect, hits each enemy on the skill's explosion tiles and
 * removes the weapon.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class WeaponCatapult : Weapon
{
	protected enum State
	{
		ProcessMove,
		ActionExplosion,
	}

	/// <summary>
	/// Arc speed handed to ArcMover. It becomes 5 only if every manager lookup in OnInit succeeds,
	/// because each failed lookup returns before the assignment.
	/// </summary>
	private float speed;
	private Transform  transformShell;

	private UnitManager unitManager;
	/// <summary>
	/// Starts as ProcessMove, the first enum member, until OnFire sets it explicitly.
	/// </summary>
	private State state;
	private PlayLogger playLogger;
	private WeaponManager weaponManager;
	private MapManager mapManager;
	private EffectManager effectManager;

	/// <summary>
	/// Moves this transform along an arc. By its use below, Update returns true while the flight is
	/// still running and false once it has finished.
	/// </summary>
	private ArcMover arcMover = new ArcMover();

	protected override void SetType()
	{
		type = Type.Catapult;
	}

	protected override void OnInit()
	{
		unitManager = UtilManager.Instance.FindComponent<UnitManager>("UnitManager");
		if(unitManager == null)
		{
			CLog.Instance.ErrorLog(1);
			return;
		}

		weaponManager = UtilManager.Instance.FindComponent<WeaponManager>("WeaponManager");
		if(weaponManager == null)
		{
			CLog.Instance.ErrorLog(2);
			return;
		}

		playLogger = UtilManager.Instance.FindComponent<PlayLogger>("PlayLogger");
		if(playLogger == null)
		{
			CLog.Instance.ErrorLog(3);
			return;
		}

		mapManager = UtilManager.Instance.FindComponent<MapManager>("MapManager");
		if(mapManager == null)
		{
			CLog.Instance.ErrorLog(4);
			return;
		}

		effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
		if(effectManager == null)
		{
			CLog.Instance.ErrorLog(5);
			return;
		}

		speed = 5f;
	}

	protected override void OnFireInit()
	{
		transformShell = identifier.transform.FindChild("Object/WeaponCatapult");
		if(transformShell == null)
		{
			CLog.Instance.ErrorLog(1);
			return;
		}

		Transform weaponTransform = identifier.transform.FindChild("Object/Weapon");
		if(weaponTransform == null)
		{
			CLog.Instance.ErrorLog(2);
			return;
		}
		
		// Start from the attacker's weapon mount so the shell appears to leave it.
		transform.position = weaponTransform.position;
	}

	protected override void OnFire()
	{
		if(transformShell == null || identifierAttacked == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}
		// The attacker's own shell child is hidden once the shot leaves.
		transformShell.gameObject.SetActive(false);

		// The destination is a Vector3 copy of the target's position at this moment, so later
		// movement by the target is not followed.
		arcMover.SetInfo(transform, identifierAttacked.transform.position, speed, false);

		state = State.ProcessMove;
	}

	protected override void OnFixedUpdate()
	{
		if(state == State.ProcessMove)
		{
			OnProcessMove();
			return;
		}

		if(state == State.ActionExplosion)
		{
			OnActionExplosion();
			return;
		}
	}

	private void OnProcessMove()
	{
		if(identifierAttacked == null)
		{
			return;
		}

		// Adds 40 degrees of yaw on every fixed step, so the shell spins in flight.
		transform.eulerAngles += new Vector3(0, 40, 0);

		// Keep flying while the arc is unfinished. The first false result switches to the
		// explosion, which runs on the next fixed step.
		if(arcMover.Update())
		{
			return;
		}

		state = State.ActionExplosion;
	}

	private void OnActionExplosion()
	{
		// 물리처리
		if(unitManager == null || identifier == null || identifierAttacked == null || weaponManager == null || playLogger == null || effectManager == null)
		{
			CLog.Instance.ErrorLog(1);
			return;
		}

		// 이펙트 출력
		effectManager.Create(Effect.Type.CatapultSkill, transform, null, true, true);

			
		// The splash pattern comes from the attacker's Ability, as a list of coordinate offsets.
		Ability ability = unitManager.FindAbility(identifier.Id);
		if(ability == null)
		{
			CLog.Instance.ErrorLog(2);
			return;
		}

		IList<Coordinate> coordinateList = ability.GetSkillExplosionCoordinates();
		if(coordinateList == null)
		{
			CLog.Instance.ErrorLog(3);
			return;
		}

		Coordinate coordinate = new Coordinate();
		// The pattern is centred on the target's tile, split into X and Y.
		coordinate.SetCoordinate(identifierAttacked.MapIndex);

		foreach(var item in coordinateList)
		{
			// Any offset whose resulting X/Y falls off the map is skipped before a map index is
			// built from it.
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

			// Allies take no splash damage. The centre target is not excluded, so it is hit
			// whenever the pattern covers its tile.
			if(fireAttackedIdentifier.TheTeam == identifier.TheTeam)
			{
				continue;
			}

			// Each enemy hit is resolved immediately through WeaponManager, with this weapon as
			// the source transform. The damage is then logged for the attacker.
			WeaponManager.ReturnValue value = weaponManager.Fire(identifier, fireAttackedIdentifier, Kind.SkillExplosion01, MaxFireBackCount, transform, WeaponManager.FireState.Immediate);
			playLogger.LogAttack(identifier, value.damage);
		}

		// The weapon is removed after the splash pass over every tile.
		ClearLive();
	}
}
