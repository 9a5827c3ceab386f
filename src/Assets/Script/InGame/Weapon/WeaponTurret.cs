/*
 * Fires a straight, level shot from the turret's Weapon child toward where the target stood, with
 * an attack effect at the muzzle, and deals no damage of its own. OnFixedUpdate ends the shot once
 * IsTargetDie reports the target dead or the shot reaches the stored position. Collide ends it
 * too.
 */
using UnityEngine;

public class WeaponTurret : Weapon
{
	private float speed;
	private EffectManager effectManager = null;
	
	private Vector3 attackedPosition = Vector3.zero;

	#region Overide public methods
	protected override void SetType()
	{
		type = Type.Turret;
	}

	protected override void OnInit()
	{
		effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
		if( effectManager == null )
		{
			CLog.Instance.ErrorLog();
			return;
		}
		
		speed = 18.0f;
	}

	protected override void OnFireInit()
	{
		var ability = identifier.GetComponent<Ability>();
		if( ability == null )
		{
			CLog.Instance.ErrorLog();
			return;
		}

		// Damage is set to zero for every shot from this weapon.
		damage = 0;
	}

	protected override void OnFire()
	{
		if(
			( identifierAttacked == null ) ||
			( identifierAttacked.TheState == Identifier.State.Die )
		)
		{
			ClearLive();
			return;
		}
		
		var trasformWeapon = identifier.transform.FindChild("Object/Weapon");
		if( trasformWeapon == null )
		{
			CLog.Instance.ErrorLog();
			return;
		}
		
		this.transform.position    = trasformWeapon.position;
		this.transform.eulerAngles = identifier.transform.eulerAngles;
		attackedPosition           = identifierAttacked.transform.position;
		attackedPosition.y         = this.transform.position.y;

		effectManager.Create(
			Effect.Type.TurretCaptainAttack,
			trasformWeapon,
			null,
			true,
			true
		);
	}
	
	protected override void OnFixedUpdate()
	{
		if(IsTargetDie())
		{
			ClearLive();
			return;
		}
		
		// Ending on arrival covers a shot that reaches the stored spot without a collision, since
		// that spot is fixed at fire time.
		if( UtilManager.Instance.IsEqual(
				this.transform.position,
			attackedPosition
		))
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
	
	/// <summary>
	/// Treats the target as dead if it is missing, in the Die state, has no Ability, or has
	/// CurrentHealth below 1. A target at 0 health therefore stops the shot even if its state is
	/// not yet Die.
	/// </summary>
	private bool IsTargetDie()
	{
		if(
			( identifierAttacked == null ) || 
			( identifierAttacked.TheState == Identifier.State.Die )
		)
		{
			return true;
		}
		
		var ability = identifierAttacked.GetComponent<Ability>();
		if( ability == null ) 
		{
			return true;
		}
		
		if( ability.CurrentHealth < 1 ) 
		{
			return true;
		}

		return false;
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
