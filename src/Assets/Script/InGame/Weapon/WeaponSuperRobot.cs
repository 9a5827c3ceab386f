/*
 * Flies a projectile in a straight, level line toward where the target stood when fired, with an
 * effect attached, while the shooter's right-arm child is hidden. OnInit finds the EffectManager.
 * OnFire hides the arm, places the shot at the Weapon child and creates the effect. The ending
 * paths in OnFixedUpdate and Collide both turn the effect off and show the arm again before
 * ClearLive.
 */
using UnityEngine;

public class WeaponSuperRobot : Weapon
{
	protected float speed;
	protected Transform transformRightArm = null;
	protected Effect effect = null;
	protected EffectManager effectManager = null;
	
	protected Vector3 attackedPosition = Vector3.zero;

	#region Overide public methods
	protected override void SetType()
	{
		type = Type.SuperRobot;
	}
	
	protected override void OnInit()
	{
		effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
		if( effectManager == null )
		{
			CLog.Instance.ErrorLog();
			return;
		}
		
		speed = 8.0f;
	}
	
	protected override void OnFire()
	{
		transformRightArm = identifier.transform.FindChild("Object/WeaponSuperRobot");
		if( transformRightArm == null )
		{
			CLog.Instance.ErrorLog(1);
			return;
		}
		// The arm stays hidden for the whole flight; the two ending paths turn it back on.
		transformRightArm.gameObject.SetActive(false);
		
		var transformWeapon = identifier.transform.FindChild("Object/Weapon");
		if( transformWeapon == null )
		{
			CLog.Instance.ErrorLog(2);
			return;
		}
		
		this.transform.position    = transformWeapon.position;
		this.transform.eulerAngles = identifier.transform.eulerAngles;
		
		attackedPosition   = identifierAttacked.transform.position;
		// Keeps the shot level: the target point takes the shot's own height, so MoveTowards never
		// climbs or dips.
		attackedPosition.y = this.transform.position.y;
		
		effect = effectManager.Create(
			Effect.Type.SuperRobotWeapon,
			this.transform,
			null,
			true,
			true
		);
		if( effect == null )
		{
			CLog.Instance.ErrorLog(3);
			return;
		}
	}
	
	protected override void OnFixedUpdate()
	{
		if(
			( identifierAttacked == null )  || 
			( identifierAttacked.TheState == Identifier.State.Die )
		)
		{
			if( effect != null )
				effect.Alive = false;
			
			if( transformRightArm != null )
				transformRightArm.gameObject.SetActive(true);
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
		if( effect != null )
			effect.Alive = false;
		
		transformRightArm.gameObject.SetActive(true);
		ClearLive();
	}
	#endregion Overide public methods
};
