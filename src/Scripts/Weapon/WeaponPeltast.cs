/*
 * A straight projectile that flies from the shooter's weapon point toward the target at speed 10
 * and may give the shooter a BuffPeltast on hit. It clears itself if the target dies, and Collide
 * decides whether the hit qualifies for the buff.
 */
using UnityEngine;
public class WeaponPeltast : Weapon
{
	private float speed;

	private Vector3 attackedPosition = Vector3.zero;

	private BuffManager buffManager;
	protected override void SetType()
	{
		this.type = Weapon.Type.Peltast;
	}

	protected override void OnInit()
	{
		this.buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
		if (this.buffManager == null)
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
		// Sets the aim point to the launch height, so the projectile moves only on x and z.
		this.attackedPosition.y = base.transform.position.y;
	}

	protected override void OnFixedUpdate()
	{
		if (this.identifierAttacked == null || this.identifierAttacked.TheState == Identifier.State.Die)
		{
			this.ClearLive();
			return;
		}
		base.transform.position = Vector3.MoveTowards(base.transform.position, this.attackedPosition, Time.fixedDeltaTime * this.speed);
	}

	public override void Collide()
	{
		Ability component = this.identifierAttacked.GetComponent<Ability>();
		if (component == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		// The buff goes to the shooter only for a Normal02 hit that is not a fire-back and whose
		// target has attack coordinates; any other hit just clears the weapon.
		if (component.GetAttackCoordinates() == null)
		{
			this.ClearLive();
			return;
		}
		if (this.kind != Weapon.Kind.Normal02)
		{
			this.ClearLive();
			return;
		}
		if (this.fireBackCount > 0)
		{
			this.ClearLive();
			return;
		}
		this.buffManager.Add<BuffPeltast>(this.identifier, this.identifier.gameObject, true);
		this.ClearLive();
	}
}
