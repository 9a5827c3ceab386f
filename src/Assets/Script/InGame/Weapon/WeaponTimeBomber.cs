/*
 * Lobs a spinning bomb along an arc from the shooter's Weapon child toward the target's position
 * at fire time, hiding the shooter's Bomb child during flight. OnFire sets up the ArcMover, and
 * OnFixedUpdate spins the bomb and steps the mover each tick. Both ending paths show the Bomb
 * child again before ClearLive.
 */
using UnityEngine;

public class WeaponTimeBomber : Weapon
{
	private float speed;
	private Transform transformBomb;
	private ArcMover arcMover = new ArcMover();

	#region Overide public methods
	protected override void SetType()
	{
		type       = Type.TimeBomber;
		effectType = Effect.Type.GrenadeDie;
	}

	protected override void OnInit()
	{
		speed = 5.0f;
	}
	
	protected override void OnFire()
	{
		transformBomb = identifier.transform.FindChild("Object/Bomb");
		if( transformBomb == null )
		{
			CLog.Instance.ErrorLog(1);
			return;
		}
		transformBomb.gameObject.SetActive(false);
		
		var transformWeapon = identifier.transform.FindChild("Object/Weapon");
		if( transformWeapon == null )
		{
			CLog.Instance.ErrorLog(2);
			return;
		}
		transformBomb.gameObject.SetActive(false);
		
		this.transform.position    = transformWeapon.position;
		this.transform.eulerAngles = identifier.transform.eulerAngles;
		
		arcMover.SetInfo(
			this.transform,
			identifierAttacked.transform.position,
			speed,
			false
		);
	}
	
	protected override void OnFixedUpdate()
	{
		if(
			( identifierAttacked == null )  || 
			( identifierAttacked.TheState == Identifier.State.Die )
		)
		{
			if( transformBomb != null )
				transformBomb.gameObject.SetActive(true);
			ClearLive();
			return;
		}
		
		// Adds 40 degrees of yaw per fixed tick, so with a 0.02 s fixed step the bomb turns 2000
		// degrees per second.
		this.transform.eulerAngles = this.transform.eulerAngles + new Vector3(0, 40, 0);
		arcMover.Update();
	}
	
	public override void Collide()
	{
		transformBomb.gameObject.SetActive(true);
		ClearLive();
	}
	#endregion Overide public methods
};
