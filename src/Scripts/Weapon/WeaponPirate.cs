/*
 * An archer shot that starts at the shooter's weapon point and flies level toward the target at
 * speed 10 using WeaponArcher movement. When fired, it spawns a TurretCaptainAttack effect on the
 * weapon point.
 */
using UnityEngine;
public class WeaponPirate : WeaponArcher
{
	private EffectManager effectManager;

	protected override void SetType()
	{
		this.type = Weapon.Type.Pirate;
	}

	protected override void OnInit()
	{
		this.effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (this.effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		this.speed = 10f;
	}

	protected override void OnFire()
	{
		Transform transform = this.identifier.transform.FindChild("Object/Weapon");
		if (transform == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		base.transform.position = transform.position;
		base.transform.eulerAngles = this.identifier.transform.eulerAngles;
		this.attackedPosition = this.identifierAttacked.transform.position;
		this.attackedPosition.y = base.transform.position.y;
		// The effect is attached to the weapon point transform, not to the projectile.
		this.effectManager.Create(Effect.Type.TurretCaptainAttack, transform, null, true, true);
	}
}
