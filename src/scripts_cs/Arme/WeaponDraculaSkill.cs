/*
 * Life-drain skill shot that reuses the archer projectile flight. On hit it heals the attacker
 * rather than firing a hit through WeaponManager. OnInit caches the game window and the buff
 * manager and sets speed 10. OnFire launches from the attacker's Object/Skill child toward a point
 * half a unit above the target. Collide heals the attacker by its skill attack, capped at the
 * target's current health, then updates the field label, shows the healed amount and syncs the
 * unit.
 */
using UnityEngine;

public class WeaponDraculaSkill : WeaponArcher
{
	private GameWnd gameWnd;
	private BuffManager buffManager;

	protected override void SetType()
	{
		type = Type.DraculaSkill;
		effectType = Effect.Type.None;
	}

	protected override void OnInit()
	{
		TopWnd topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null)
		{
			CLog.Instance.ErrorLog(1);
			return;
		}

		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if(gameWnd == null)
		{
			CLog.Instance.ErrorLog(2);
			return;
		}

		buffManager = UtilManager.Instance.FindComponent<BuffManager>("BuffManager");
		if(buffManager == null)
		{
			CLog.Instance.ErrorLog(3);
			return;
		}

		speed = 10;
	}

	protected override void OnFire()
	{
		if(identifier == null || identifierAttacked == null)
		{
			CLog.Instance.ErrorLog(1);
			return;
		}

		Transform weaponTransform = identifier.transform.FindChild("Object/Skill");
		if(weaponTransform == null)
		{
			CLog.Instance.ErrorLog(2);
			return;
		}

		transform.position = weaponTransform.position;
		// Aim half a unit above the target's base.
		attackedPosition = new Vector3(identifierAttacked.transform.position.x, identifierAttacked.transform.position.y + 0.5f, identifierAttacked.transform.position.z);
	}

	public override void Collide()
	{
		if(buffManager == null || gameWnd == null || identifier == null || identifierAttacked == null)
		{
			CLog.Instance.ErrorLog(1);
			return;
		}
		
		// 방어막
		if(buffManager.IsHaveType(identifierAttacked, Buff.Type.Shield) == true)
		{
			// A shielded target blocks the drain entirely: the weapon is removed and no healing
			// happens.
			ClearLive();
			return;
		}

		Ability ability = identifier.GetComponent<Ability>();
		if(ability == null)
		{
			CLog.Instance.ErrorLog(2);
			return;
		}

		Ability attackedAbility = identifierAttacked.GetComponent<Ability>();
		if(attackedAbility == null)
		{
			CLog.Instance.ErrorLog(3);
			return;
		}

		// 데미지 계산
		int damage = ability.GetComputeAttack(Kind.Skill01);
		#region 데미지 조절
		// Clamp the drain to the health the target has left. For example, a skill attack of 30
		// against 12 health drains 12.
		if(attackedAbility.CurrentHealth - damage < 0)
		{
			// 데미지 조절
			damage = attackedAbility.CurrentHealth;
		}
		#endregion
		
		#region fake 최대피 보정
		// Raise MaxHealth so that current health plus the drain still fits. For example, at 45/50
		// a drain of 12 sets MaxHealth to 57.
		if(ability.CurrentHealth + damage > ability.MaxHealth)
		{
			ability.MaxHealth = ability.CurrentHealth + damage;
		}
		#endregion
		
		// 드라큘라 체력 회복
		ability.AddHealth(damage);
		
		// 외형 처리
		gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);
		// Shows the drained amount as a health label at the attacker's position.
		gameWnd.TheAttackJudgementWnd.CreateLabel(AttackJudgementWnd.Label.LabelHealth, identifier.transform.position, damage, "@+", 0);
		// Sends a sync for the attacker after its health has changed.
		SendSyncUnit(identifier.Id, identifier.MapIndex);

		// 삭제
		ClearLive();
	}
}
