/*
 * Drives a multi-hop skill projectile that visits each unit id queued by AddDamagedIds in turn,
 * starting from its team leader's position. At each unit it follows an arc to that unit and asks
 * WeaponManager to fire a SkillExplosion01 weapon at it. Each FixedUpdate runs one step of a state
 * machine: Reload pops the next id, Prepare finds the unit and its animator and aims the ArcMover,
 * ProcessMove flies until the arc ends, Fire triggers the explosion, and ProcessAnimation waits
 * for the hit to show before reloading. Once the queue is empty the weapon clears itself.
 */
using UnityEngine;
using System.Collections.Generic;
public class WeaponPainSharing : Weapon
{
	private enum State : int
	{
		ActionReload = 0,
		ActionPrepare,
		ProcessMove,
		ActionFire,
		ProcessAnimation,
		ActionClearLive,
	}
	private float speed;

	/// <summary>
	/// OnFire resets this to ActionReload, so each shot restarts from the current head of the
	/// queue.
	/// </summary>
	private WeaponPainSharing.State state;

	private ArcMover arcMover = new ArcMover();

	/// <summary>
	/// -1 means no target is left, so an id of -1 inside the queue also ends the chain.
	/// </summary>
	private int targetId = -1;

	private AnimatorUnit animatorUnitAttacked;

	private UnitManager unitManager;

	private WeaponManager weaponManager;

	/// <summary>
	/// Pending target ids, taken front first: with ids [4, 9] the weapon hits 4, then 9, then
	/// clears.
	/// </summary>
	private List<int> damagedIds = new List<int>();
	protected override void SetType()
	{
		this.type = Weapon.Type.PainSharing;
	}

	protected override void OnInit()
	{
		this.InitLive();
		this.unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (this.unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		this.weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
		if (this.weaponManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		this.speed = 5f;
	}

	protected override void OnFireInit()
	{
		if (this.identifier == null || this.unitManager == null)
		{
			return;
		}
		// Looks up the unit on the team leader's map cell and starts the chain from there; if no
		// unit is found, the weapon keeps its current position.
		int leaderMapIndex = MapManager.GetLeaderMapIndex(this.identifier.TheTeam);
		Identifier identifier = this.unitManager.MapIndex.Find(leaderMapIndex);
		if (identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		base.transform.position = identifier.transform.position;
	}

	protected override void OnFire()
	{
		this.state = WeaponPainSharing.State.ActionReload;
	}

	protected override void OnFixedUpdate()
	{
		if (this.state == WeaponPainSharing.State.ActionReload)
		{
			this.OnActionReload();
			return;
		}
		if (this.state == WeaponPainSharing.State.ActionPrepare)
		{
			this.OnActionPrepare();
			return;
		}
		if (this.state == WeaponPainSharing.State.ProcessMove)
		{
			this.OnProcessMove();
			return;
		}
		if (this.state == WeaponPainSharing.State.ActionFire)
		{
			this.OnActionFire();
		}
		else
		{
			if (this.state == WeaponPainSharing.State.ProcessAnimation)
			{
				this.OnProcessAnimation();
				return;
			}
			if (this.state == WeaponPainSharing.State.ActionClearLive)
			{
				this.OnActionClearLive();
			}
		}
	}

	private void OnActionReload()
	{
		this.targetId = this.FindAttackedId();
		if (this.targetId == -1)
		{
			this.state = WeaponPainSharing.State.ActionClearLive;
		}
		else
		{
			this.state = WeaponPainSharing.State.ActionPrepare;
		}
	}

	private int FindAttackedId()
	{
		if (this.damagedIds.Count == 0)
		{
			return -1;
		}
		int result = this.damagedIds[0];
		this.damagedIds.RemoveAt(0);
		return result;
	}

	private void OnActionPrepare()
	{
		this.identifierAttacked = this.unitManager.Id.Find(this.targetId);
		// A vanished target, or one without an animator, is skipped by going back to Reload, so
		// the chain goes on with the next id.
		if (this.identifierAttacked == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			this.state = WeaponPainSharing.State.ActionReload;
			return;
		}
		this.animatorUnitAttacked = this.identifierAttacked.GetComponent<AnimatorUnit>();
		if (this.animatorUnitAttacked == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			this.state = WeaponPainSharing.State.ActionReload;
			return;
		}
		// Sets a 0.33 y offset on the mover, then aims it at the target's current position at
		// speed 5.
		this.arcMover.OffSet = new Vector3(0f, 0.33f, 0f);
		this.arcMover.SetInfo(base.transform, this.identifierAttacked.transform.position, this.speed, true);
		this.state = WeaponPainSharing.State.ProcessMove;
	}

	private void OnProcessMove()
	{
		// Update returning false marks the arc as finished.
		if (!this.arcMover.Update())
		{
			this.state = WeaponPainSharing.State.ActionFire;
		}
	}

	private void OnActionFire()
	{
		if (this.weaponManager == null || this.identifier == null || this.identifierAttacked == null)
		{
			this.state = WeaponPainSharing.State.ActionClearLive;
			return;
		}
		// The explosion starts from this weapon's transform, with the maximum fire-back count and
		// the Immediate fire state.
		this.weaponManager.Fire(this.identifier, this.identifierAttacked, Weapon.Kind.SkillExplosion01, Weapon.MaxFireBackCount, base.transform, WeaponManager.FireState.Immediate);
		this.state = WeaponPainSharing.State.ProcessAnimation;
	}

	private void OnProcessAnimation()
	{
		if (this.animatorUnitAttacked == null)
		{
			this.state = WeaponPainSharing.State.ActionReload;
			return;
		}
		ActionManager component = this.identifierAttacked.GetComponent<ActionManager>();
		if (component == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		// Moves on once the target is no longer in an action or is showing its Damaged or Dead
		// animation; otherwise it polls again on the next step.
		if (!component.IsAction())
		{
			this.state = WeaponPainSharing.State.ActionReload;
			return;
		}
		AnimatorUnit.State[] array = new AnimatorUnit.State[]
		{
			AnimatorUnit.State.Damaged,
			AnimatorUnit.State.Dead
		};
		foreach (AnimatorUnit.State animationState in array)
		{
			if (this.animatorUnitAttacked.IsAnimation(animationState))
			{
				this.state = WeaponPainSharing.State.ActionReload;
				return;
			}
		}
	}

	private void OnActionClearLive()
	{
		this.ClearLive();
	}

	/// <summary>
	/// Replaces the queue rather than appending to it, copying each id, so later changes to the
	/// caller's list do not affect it.
	/// </summary>
	public void AddDamagedIds(List<int> theDamagedIds)
	{
		this.damagedIds.Clear();
		foreach (int current in theDamagedIds)
		{
			this.damagedIds.Add(current);
		}
	}

	public void SetActiveAndFire()
	{
		base.gameObject.SetActive(true);
		this.Fire();
	}
}
