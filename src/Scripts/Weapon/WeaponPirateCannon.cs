/*
 * A cannon shot whose damage is taken from the shooter's SkillPirateCannon before firing. On fire
 * it leaves the weapon point and follows an ArcMover arc to the target at speed 7, while a Cannon
 * effect plays on the shooter.
 */
using UnityEngine;
public class WeaponPirateCannon : WeaponCannon
{
	private EffectManager effectManager;

	protected override void SetType()
	{
		this.type = Weapon.Type.PirateCannon;
	}

	protected override void OnInit()
	{
		this.effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (this.effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		this.speed = 7f;
	}

	protected override void OnFireInit()
	{
		if (this.identifier == null)
		{
			return;
		}
		SkillPirateCannon component = this.identifier.GetComponent<SkillPirateCannon>();
		if (component == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		// Replaces the base damage on each shot; without the skill component the damage stays as
		// it was.
		this.damage = component.RandomDamage;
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
		base.transform.eulerAngles = transform.eulerAngles;
		this.arcMover.SetInfo(base.transform, this.identifierAttacked.transform.position, this.speed, true);
		this.effectManager.Create(Effect.Type.Cannon, this.identifier.transform, null, true, true);
	}
}
