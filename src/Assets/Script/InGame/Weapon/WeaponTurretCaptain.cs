/*
 * Fires a straight, level shot with a muzzle effect and, unless the shooter's attack carried a
 * FireBackCount equal to NoFireBack, draws in the turrets this shooter owns. OnFireInit reads the
 * FireBackCount of the shooter's Attack action, and OnFire uses it to decide whether AttackTurrets
 * runs. For kind Normal01 each owned turret is rotated and told to attack the same target with
 * NoFireBack. For other kinds each turret's Damage value is added to this shot instead.
 */
using UnityEngine;

public class WeaponTurretCaptain : Weapon
{
	/// <summary>
	/// Passed to the turrets' attacks in AttackTurrets and compared in OnFire; a shot whose attack
	/// carried it does not call AttackTurrets.
	/// </summary>
	private const int NoFireBack = 1;

	private float speed;
	
	private int fireBackCountLastAttack;

	private UnitManager   unitManager   = null;
	private EffectManager effectManager = null;
	
	private Vector3 attackedPosition = Vector3.zero;

	#region Overide public methods
	protected override void SetType()
	{
		type = Type.TurretCaptain;
	}
	
	protected override void OnInit()
	{
		unitManager = UtilManager.Instance.FindComponent<UnitManager>("UnitManager");
		if( unitManager == null )
		{
			CLog.Instance.ErrorLog(1);
			return;
		}
		
		effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
		if( effectManager == null )
		{
			CLog.Instance.ErrorLog(2);
			return;
		}

		speed = 15.0f;
	}
	
	protected override void OnFireInit()
	{
		if( identifier == null )
			return;

		var actionManager = identifier.GetComponent<ActionManager>();
		if( actionManager == null )
		{
			CLog.Instance.ErrorLog(1);
			return;
		}

		var actionAttack = actionManager.FindChild(ActionType.Attack) as AttackAction;
		if( actionAttack == null )
		{
			CLog.Instance.ErrorLog(2);
			return;
		}

		// OnFire reads this field, so it holds whatever OnFireInit last stored.
		fireBackCountLastAttack = actionAttack.FireBackCount;
	}

	protected override void OnFire()
	{
		if(
			( identifier == null )         ||
			( identifierAttacked == null ) || 
			( effectManager == null )
		)
		{
			CLog.Instance.ErrorLog(1);
			return;
		}
		
		var transformEffect = identifier.transform.FindChild("Object/Weapon");
		if( transformEffect == null )
		{
			CLog.Instance.ErrorLog(2);
			return;
		}
		
		this.transform.position    = transformEffect.position;
		this.transform.eulerAngles = identifier.transform.eulerAngles;
		attackedPosition           = identifierAttacked.transform.position;
		attackedPosition.y         = this.transform.position.y;

		effectManager.Create(
			Effect.Type.TurretCaptainAttack,
			transformEffect,
			null,
			true,
			true
		);

		if( fireBackCountLastAttack == NoFireBack )
			return;

		AttackTurrets();
	}
	
	private void AttackTurrets()
	{
		if(
			( unitManager == null )        ||
			( identifier == null )         ||
			( identifierAttacked == null )
		)
		{
			return;
		}
		
		var identifiers = unitManager.Id.GetIdentifiers();
		while (identifiers.MoveNext())
		{
			var identifierUnit = identifiers.Current.Value;
			if( identifierUnit == null )
				continue;
			
			// Only units of the same account, of Turret type and owned by this shooter's id take
			// part.
			if( identifierUnit.Account != identifier.Account )
				continue;
			if( identifierUnit.TheType != Identifier.Type.Turret )
				continue;
			if( identifierUnit.GetOwnerId() != identifier.Id )
				continue;
			
			var actionManager = identifierUnit.GetComponent<ActionManager>();
			if( actionManager == null )
			{
				CLog.Instance.ErrorLog(1);
				// A turret without an ActionManager stops the loop, so later turrets are skipped.
				return;
			}
			
			if( this.kind == Kind.Normal01 )
			{
				actionManager.AddArgument(identifierAttacked.transform.position);
				actionManager.DoAction(ActionType.Rotate);
				
				actionManager.AddArgument(identifierAttacked);
				actionManager.AddArgument(NoFireBack);
				actionManager.DoAction(ActionType.Attack);
			}
			else
			{
				var ability = identifierUnit.GetComponent<Ability>();
				if( ability == null )
				{
					CLog.Instance.ErrorLog(2);
					return;
				}

				// Adds up turret damage; two owned turrets with Damage 3 and 4 raise this shot's
				// damage by 7.
				this.damage += ability.GetValue((int)ValueType.Damage);
			}
		}
	}

	protected override void OnFixedUpdate()
	{
		if(
			( identifierAttacked == null )  || 
			( identifierAttacked.TheState == Identifier.State.Die )
		)
		{
			ClearLive();
			return;
		}
		
		this.transform.position = Vector3.MoveTowards(
			this.transform.position,
			attackedPosition, 
			Time.fixedDeltaTime * speed
		);
	}
	
	public override void Collide()
	{
		ClearLive();
	}
	#endregion Overide public methods
	
	/// <summary>
	/// Its only member, Damage, is 0, the index passed to Ability.GetValue.
	/// </summary>
	private enum ValueType : int
	{
		Damage
	}
};
