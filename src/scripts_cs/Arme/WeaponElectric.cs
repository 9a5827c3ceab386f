/*
 * Plain electric bolt using the archer projectile flight at speed 5. It launches from the
 * attacker's Object/Effect child toward the target, kept at launch height. It is turned to face
 * the main camera and is simply removed on hit.
 */
using UnityEngine;

public class WeaponElectric : WeaponArcher
{
	protected override void SetType()
	{
		type = Type.Electric;
	}

	protected override void OnInit()
	{
		speed = 5;
	}
	
	protected override void OnFire()
	{
		Transform effectTransform = identifier.transform.FindChild("Object/Effect");
		if(effectTransform == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}

		transform.position = effectTransform.position;
		attackedPosition = identifierAttacked.transform.position;
		attackedPosition.y = transform.position.y;

		transform.LookAt(transform.position - Camera.main.transform.forward, Camera.main.transform.up);
	}

	public override void Collide()
	{
		ClearLive();
	}
}
