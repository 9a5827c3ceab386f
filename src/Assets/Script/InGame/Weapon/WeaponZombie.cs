/*
 * Moves a shot in a straight, level line from the shooter's Weapon child toward the target's
 * position at fire time, stepping by Time.deltaTime times speed 10 each fixed update. It ends when
 * the target is gone or dead, and it does not override Collide.
 */
using UnityEngine;

public class WeaponZombie : Weapon
{
	private float speed;
	
	private Vector3 attackedPosition = Vector3.zero;

	#region Overide public methods
	protected override void SetType()
	{
		type = Type.Zombie;
	}

	protected override void OnInit()
	{
		speed = 10.0f;
	}
	
	protected override void OnFire()
	{
		var transformWeapon = identifier.transform.FindChild("Object/Weapon");
		if( transformWeapon == null )
		{
			CLog.Instance.ErrorLog();
			return;
		}
		
		this.transform.position    = transformWeapon.position;
		this.transform.eulerAngles = identifier.transform.eulerAngles;

		attackedPosition   = identifierAttacked.transform.position;
		attackedPosition.y = this.transform.position.y;
	}
	
	protected override void OnFixedUpdate()
	{
		if(
			( identifierAttacked == null )  || 
			( identifierAttacked.TheState == Identifier.State.Die )
		)
		{
			ClearLive();
			return;
		}
		
		this.transform.position = Vector3.MoveTowards(
			this.transform.position,
			attackedPosition,
			Time.deltaTime * speed
		);
	}
	#endregion Overide public methods
};
