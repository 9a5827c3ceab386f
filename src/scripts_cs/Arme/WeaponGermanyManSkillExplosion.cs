/*
 * Archer-style projectile at speed 20, spawned from another weapon's transform. It starts half a
 * unit above callerTransform with the attacker's rotation and flies toward a point half a unit
 * above the target. It is removed at once if no caller transform was set.
 */
using UnityEngine;

public class WeaponGermanyManSkillExplosion : WeaponArcher
{
	protected override void SetType()
	{
		type = Type.GermanyManSkillExplosion;
	}

	protected override void OnInit()
	{
		speed = 20;
	}
	
	protected override void OnFire()
	{
		if(callerTransform == null)
		{
			CLog.Instance.ErrorLog();
			ClearLive();
			return;
		}

		transform.position = new Vector3(callerTransform.position.x, callerTransform.position.y + 0.5f, callerTransform.position.z);

		transform.eulerAngles = identifier.transform.eulerAngles;

		attackedPosition = new Vector3(identifierAttacked.transform.position.x, identifierAttacked.transform.position.y + 0.5f, identifierAttacked.transform.position.z);
	}
}
