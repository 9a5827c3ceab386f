/*
 * Shoots an arrow in a straight, level line from the shooter's Weapon child toward where the
 * target stood, hiding the shooter's Arrow child while it flies. Both ending paths, a dead or
 * missing target in OnFixedUpdate and Collide, show the Arrow child again before ClearLive.
 */
using UnityEngine;

public class WeaponYiSunSin : Weapon
{
	private float speed;
	private Transform transformArrow;
	
	private Vector3 attackedPosition = Vector3.zero;

	#region Overide public methods
	protected override void SetType()
	{
		type = Type.YiSunSin;
	}

	protected override void OnInit()
	{
		speed = 8.0f;
	}
	
	protected override void OnFire()
	{
		transformArrow = identifier.transform.FindChild("Object/Arrow");
		if( transformArrow == null )
		{
			CLog.Instance.ErrorLog(1);
			return;
		}
		// Hidden before the Weapon child lookup, so if that lookup fails the arrow remains hidden
		// until an ending path shows it.
		transformArrow.gameObject.SetActive(false);
		
		var transformWeapon = identifier.transform.FindChild("Object/Weapon");
		if( transformWeapon == null )
		{
			CLog.Instance.ErrorLog(2);
			return;
		}

		this.transform.position = transformWeapon.position;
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
			if( transformArrow != null )
				transformArrow.gameObject.SetActive(true);
			ClearLive();
			return;
		}
		
		this.transform.position = Vector3.MoveTowards(
			this.transform.position,
			attackedPosition, 
			Time.fixedDeltaTime * speed
		);
	}
	
	public override void Collide()
	{
		transformArrow.gameObject.SetActive(true);
		ClearLive();
	}
	#endregion Overide public methods
};
