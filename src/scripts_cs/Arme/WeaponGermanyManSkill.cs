/*
 * Skill shell lobbed in an arc to where the target stood at launch, which then explodes over a
 * pattern of tiles. OnFire starts it at the attacker's Object/Skill child and sets up ArcMover.
 * OnFixedUpdate handles one state per fixed step. ProcessMove spins and moves the shell until the
 * arc ends. ActionExplosion plays a GrenadeDie effect and fires an immediate hit at each enemy on
 * the tiles that CheckDirection accepts. ActionClearLive removes the weapon one step later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponGermanyManSkill : Weapon
{
	protected enum State
	{
		ProcessMove,
		ActionExplosion,
		ActionClearLive,
	}

	protected float speed;

	protected UnitManager unitManager;
	protected State state;
	protected PlayLogger playLogger;
	protected WeaponManager weaponManager;
	protected EffectManager effectManager;
	protected MapManager mapManager;

	/// <summary>
	/// Arc driver. By its use below, Update returns true while the arc is still running.
	/// </summary>
	protected ArcMover arcMover = new ArcMover();
	
	protected override void SetType()
	{
		type = Type.GermanyManSkill;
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

		effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
		if(effectManager == null)
		{
			CLog.Instance.ErrorLog(3);
			return;
		}
		
		playLogger = UtilManager.Instance.FindComponent<PlayLogger>("PlayLogger");
		if(playLogger == null)
		{
			CLog.Instance.ErrorLog(4);
			return;
		}

		mapManager = UtilManager.Instance.FindComponent<MapManager>("MapManager");
		if(mapManager == null)
		{
			CLog.Instance.ErrorLog(5);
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

		// The arc target is a Vector3 copy of the target's position at launch.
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
		
		if(state == State.ActionClearLive)
		{
			OnActionClearLive();
			return;
		}
	}
	
	private void OnProcessMove()
	{
		// 40 degrees of yaw per fixed step while flying.
		transform.eulerAngles += new Vector3(0, 40, 0);

		if(arcMover.Update())
		{
			return;
		}
		
		state = State.ActionExplosion;
	}

	private void OnActionExplosion()
	{
		// 물리처리
		if(unitManager == null || identifier == null || identifierAttacked == null || weaponManager == null || playLogger == null)
		{
			CLog.Instance.ErrorLog(1);
			return;
		}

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
		coordinate.SetCoordinate(identifierAttacked.MapIndex);

		foreach(var item in coordinateList)
		{
			if(MapManager.IsOutMap(item.PlusX(coordinate.X), item.PlusY(coordinate.Y)))
			{
				continue;
			}
			
			int mapIndex = item.PlusMapIndex(coordinate);

			// Direction filtering comes before the effect, so a rejected tile gets neither the
			// effect nor damage.
			if(CheckDirection(mapIndex) == false)
			{
				continue;
			}

			// The effect plays on every accepted tile, occupied or not, before any unit is looked
			// up.
			CreateEffect(mapIndex);

			Identifier fireAttackedIdentifier = unitManager.MapIndex.Find(mapIndex);
			if(fireAttackedIdentifier == null)
			{
				continue;
			}
			
			if(fireAttackedIdentifier.TheTeam == identifier.TheTeam)
			{
				continue;
			}

			WeaponManager.ReturnValue value = weaponManager.Fire(identifier, fireAttackedIdentifier, Kind.SkillExplosion01, MaxFireBackCount, transform, WeaponManager.FireState.Immediate);
			playLogger.LogAttack(identifier, value.damage);
		}
		
		// A single explosion sound plays for the whole blast, after all tiles are processed.
		SoundManager.Instance.Play(ability.GetSoundExplosionFire(), 0);
		// Removal is left to the next fixed step through ActionClearLive rather than done here.
		state = State.ActionClearLive;
	}

	/// <summary>
	/// Plays a GrenadeDie effect at the transform that MapManager holds for the index. If nothing
	/// is registered there, it only logs an error.
	/// </summary>
	private void CreateEffect(int mapIndex)
	{
		Identifier fireAttackedIdentifier = mapManager.FindIdentifier(mapIndex);
		if(fireAttackedIdentifier == null)
		{
			CLog.Instance.ErrorLog(1);
			return;
		}

		Effect effect = effectManager.Create(Effect.Type.GrenadeDie, fireAttackedIdentifier.transform, null, true, true);
		if(effect == null)
		{
			CLog.Instance.ErrorLog(2);
			return;
		}
	}

	private bool CheckDirection(int mapIndex)
	{
		// The blast centre is always accepted.
		int addMapIndex = mapIndex - identifierAttacked.MapIndex;
		if(addMapIndex == 0)
		{
			return true;
		}

		// y is the row difference between target and attacker, using integer division. ofsY is the
		// remainder of the raw index offset and is used only when y is 0.
		int ofsMapIndex = identifierAttacked.MapIndex - identifier.MapIndex;

		int y = identifierAttacked.MapIndex / MapManager.Width - identifier.MapIndex / MapManager.Width;

		int ofsY = ofsMapIndex % MapManager.Width;

		// Exactly one neighbour of the target is rejected per case. For example, with the target's
		// row one greater than the attacker's, y = 1 and every tile except target + 6 passes. A
		// same-row target with positive ofsY rejects only target + 1.
		if(y != 0 && y > 0)
		{
			// y가 0이 아니고 0보다 크면 아득이의 아래쪽임
			if(mapIndex - identifierAttacked.MapIndex != 6)
			{
				return true;
			}
		}
		else if (y != 0 && y < 0)
		{
			// y가 0이 아니고 0보다 작으면 아득이의 위쪽임
			if(mapIndex - identifierAttacked.MapIndex != -6)
			{
				return true;
			}
		}
		else if (ofsY != 0 && ofsY > 0)
		{
			// y는 0이고 ofsY가 0이 아니고 0보다 크면 아득이의 좌측임
			if(mapIndex - identifierAttacked.MapIndex != 1)
			{
				return true;
			}
		}
		else if (ofsY != 0 && ofsY < 0)
		{
			// y는 0이고 ofsY가 0이 아니고 0보다 작으면 아득이의 우측임
			if(mapIndex - identifierAttacked.MapIndex != -1)
			{
				return true;
			}
		}

		// Reached when the tile is the one excluded offset, or when y and ofsY are both 0.
		return false;
	}

	private void OnActionClearLive()
	{
		ClearLive();
	}
}
