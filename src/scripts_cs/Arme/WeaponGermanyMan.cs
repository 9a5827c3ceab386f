/*
 * Straight shot at speed 10. OnFire starts it at the attacker's Object/Weapon child with the
 * attacker's rotation, fixes the target point at launch height and plays a GermanyManAttack
 * effect. Each fixed step moves the shot toward that fixed point. It is removed on collision, or
 * once the target is gone or dead.
 */
using UnityEngine;

public class WeaponGermanyMan : Weapon
{
	private Vector3 attackedPosition = Vector3.zero;
	private float speed;
	
	private EffectManager effectManager;

	
	protected override void SetType()
	{
		type = Type.GermanyMan;
	}

	protected override void OnInit()
	{
		effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
		if(effectManager == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}

		speed = 10;
	}
	
	protected override void OnFire()
	{
		Transform weaponTransform = identifier.transform.FindChild("Object/Weapon");
		if(weaponTransform == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}
		transform.position = weaponTransform.position;

		transform.eulerAngles = identifier.transform.eulerAngles;

		attackedPosition = identifierAttacked.transform.position;
		attackedPosition.y = transform.position.y;
	
		// The attack effect is created at the attacker's weapon mount rather than on this shot.
		effectManager.Create(Effect.Type.GermanyManAttack, weaponTransform, null, true, true);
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
