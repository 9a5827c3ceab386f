/*
 * Launched at a unit at speed 20, it starts half a unit above the caller's transform and aims half
 * a unit above the target; the flight comes from the WeaponArcher base.
 */
using UnityEngine;
public class WeaponPainSharingExplosion : WeaponArcher
{
	protected override void SetType()
	{
		this.type = Weapon.Type.PainSharingExplosion;
	}

	protected override void OnInit()
	{
		this.speed = 20f;
	}

	protected override void OnFire()
	{
		if (this.callerTransform == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			this.ClearLive();
			return;
		}
		base.transform.position = new Vector3(this.callerTransform.position.x, this.callerTransform.position.y + 0.5f, this.callerTransform.position.z);
		this.attackedPosition = new Vector3(this.identifierAttacked.transform.position.x, this.identifierAttacked.transform.position.y + 0.5f, this.identifierAttacked.transform.position.z);
	}
}
