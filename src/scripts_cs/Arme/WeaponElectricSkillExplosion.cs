/*
 * Secondary electric projectile spawned from another weapon's transform. OnFire starts it at
 * callerTransform, points it at the target and attaches an ElectricSkill effect. Each fixed step
 * then moves it at speed 3 toward the target's position, held at launch height. It is removed on
 * collision, when the target disappears or dies, or at once if no caller transform was given.
 */
using UnityEngine;

public class WeaponElectricSkillExplosion : Weapon
{
	private Vector3 attackedPosition = Vector3.zero;
	private float speed;

	private EffectManager effectManager;
	
	private Effect effect;

	protected override void SetType()
	{
		type = Type.ElectricSkillExplosion;
	}

	protected override void OnInit()
	{
		effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
		if(effectManager == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}

		speed = 3;
	}
	
	protected override void OnFire()
	{
		if(callerTransform == null)
		{
			CLog.Instance.ErrorLog();
			ClearLive();
			return;
		}

		transform.position = new Vector3(callerTransform.position.x, callerTransform.position.y, callerTransform.position.z);

		attackedPosition = identifierAttacked.transform.position;
		// Kept level with the start height so the flight stays horizontal.
		attackedPosition.y = transform.position.y;

		transform.LookAt(identifierAttacked.transform);

		// The effect is created on this projectile's transform, and its handle is stored in the
		// effect field.
		effect = effectManager.Create(Effect.Type.ElectricSkill, transform, null, true, true);
		if(effect == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}
	}
	
	protected override void OnFixedUpdate()
	{
		if(identifierAttacked == null || identifierAttacked.TheState == Identifier.State.Die)
		{
			ClearLive();
			return;
		}
		
		transform.position = Vector3.MoveTowards(transform.position, attackedPosition, Time.fixedDeltaTime * speed);
	}

	public override void Collide()
	{
		ClearLive();
	}
}
