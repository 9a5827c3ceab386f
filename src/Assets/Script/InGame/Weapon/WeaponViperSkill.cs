/*
 * Drops a shot from 5 units above the target straight down onto it, carrying damage equal to the
 * target's current health. OnFireInit sets that damage, and OnFire starts the shot only if the
 * target is in the Field state. OnFixedUpdate then falls at speed 10, taking about half a second,
 * and ends if the target is gone or dead.
 */
using UnityEngine;

public class WeaponViperSkill : Weapon
{
	private float speed;
	private Vector3 attackedPosition = Vector3.zero;

	#region Overide public methods
	protected override void SetType()
	{
		type = Type.ViperSkill;
	}

	protected override void OnInit()
	{
		speed = 10.0f;
	}
	
	protected override void OnFireInit()
	{
		var ability = identifierAttacked.GetComponent<Ability>();
		if( ability == null )
		{
			CLog.Instance.ErrorLog();
			return;
		}

		// A target at 37 health gets a shot with damage 37.
		damage = ability.CurrentHealth;
	}

	protected override void OnFire()
	{
		if(
			( identifierAttacked == null ) ||
			( identifierAttacked.TheState != Identifier.State.Field )
		)
		{
			ClearLive();
			return;
		}

		this.transform.position = identifierAttacked.transform.position;
		this.transform.position = this.transform.position + Vector3.up * 5.0f;
		attackedPosition        = identifierAttacked.transform.position;
	}
	
	protected override void OnFixedUpdate()
	{
		if(
			( identifierAttacked == null ) || 
			( identifierAttacked.TheState == Identifier.State.Die )
		)
		{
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
		ClearLive();
	}
	
	public override bool IsDamagedText()
	{
		return false;
	}
	#endregion Overide public methods
};
