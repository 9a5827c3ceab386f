/*
 * A spinning poison projectile that starts at the shooter's position and turns 40 degrees about y
 * on every fixed step. It moves at speed 8 toward where the target stood and, on hit, applies
 * BuffPoisoner to the target without showing damage text.
 */
using UnityEngine;
public class WeaponPoisonerSkill : Weapon
{
	private float speed;

	protected Vector3 attackedPosition = Vector3.zero;

	private BuffManager buffManager;

	protected override void SetType()
	{
		this.type = Weapon.Type.PoisonerSkill;
	}

	protected override void OnInit()
	{
		this.buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
		if (this.buffManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		this.speed = 8f;
		this.effectType = Effect.Type.PoisonerSkill01;
	}

	protected override void OnFire()
	{
		if (this.identifier == null || this.identifierAttacked == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		// The weapon child only has to exist; the projectile itself starts at the unit's root
		// position.
		Transform transform = this.identifier.transform.FindChild("Object/Weapon");
		if (transform == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		base.transform.eulerAngles = this.identifier.transform.eulerAngles;
		base.transform.position = this.identifier.transform.position;
		// Unlike the level shots, the aim point keeps the target's own height.
		this.attackedPosition = this.identifierAttacked.transform.position;
	}

	protected override void OnFixedUpdate()
	{
		if (this.identifierAttacked == null || this.identifierAttacked.TheState == Identifier.State.Die)
		{
			this.ClearLive();
			return;
		}
		base.transform.eulerAngles += new Vector3(0f, 40f, 0f);
		base.transform.position = Vector3.MoveTowards(base.transform.position, this.attackedPosition, Time.fixedDeltaTime * this.speed);
	}

	public override void Collide()
	{
		// Without a buff manager or either unit, the hit is ignored and the projectile stays
		// alive.
		if (this.buffManager == null || this.identifier == null || this.identifierAttacked == null)
		{
			return;
		}
		this.buffManager.Add<BuffPoisoner>(this.identifier, this.identifierAttacked.gameObject, true);
		this.ClearLive();
	}

	public override bool IsDamagedText()
	{
		return false;
	}
}
