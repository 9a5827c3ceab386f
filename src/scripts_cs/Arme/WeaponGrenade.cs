/*
 * Archer-based grenade at speed 20 that starts half a unit above the attacker, with the attacker's
 * rotation. Its fixed update replaces the flight target every step with the target's current
 * position, keeping the launch height stored in positionY. It is removed once the target is gone
 * or dead.
 */
using UnityEngine;

public class WeaponGrenade : WeaponArcher
{
	protected float positionY;

	protected override void SetType()
	{
		type = Type.Grenade;
	}
	
	protected override void OnInit()
	{
		speed = 20;
	}
	
	protected override void OnFire()
	{
		transform.position = new Vector3(identifier.transform.position.x, identifier.transform.position.y + 0.5f, identifier.transform.position.z);
		transform.eulerAngles = identifier.transform.eulerAngles;

		attackedPosition = identifierAttacked.transform.position;
		attackedPosition.y = transform.position.y;
		// The launch height is remembered so that each step's refreshed target point keeps the
		// flight level.
		positionY = transform.position.y;
	}
	
	protected override void OnFixedUpdate()
	{
		if(identifierAttacked == null || identifierAttacked.TheState == Identifier.State.Die)
		{
			ClearLive();
			return;
		}

		attackedPosition = identifierAttacked.transform.position;
		attackedPosition.y = positionY;

		transform.position = Vector3.MoveTowards(transform.position, attackedPosition, Time.fixedDeltaTime * speed);
	}
}
