/*
 * Describes the Turret, a summon-category token that remembers who summoned it. It overrides
 * AttachComponents to build its whole component set, with attack, damage, die and rotate actions
 * but no move action, and only a skill conduct.
 */
using UnityEngine;

public class IdentifierTurret : Identifier
{
	// 召喚したユニットの所有者ID.
	private int ownerId = -1;

	protected override void SetType()
	{
		type = Identifier.Type.Turret;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Summon;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Turret);
		// The skill and its explosion both use IgnoreBuffNotDamageText, while Normal01 uses the
		// Turret type.
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.IgnoreBuffNotDamageText);
		weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.IgnoreBuffNotDamageText);
	}
	/// <summary>
	/// Builds the full set here instead of in AttachChildComponents; there is no MoveAction,
	/// ConductMove or ConductAttack among these components.
	/// </summary>
	protected override void AttachComponents()
	{
		// Animator.
		this.gameObject.AddComponent<AnimatorUnit>();
		// Action manager.
		this.gameObject.AddComponent<ActionManager>();
		// Action.
		this.gameObject.AddComponent<AttackAction>();
		this.gameObject.AddComponent<DamageAction>();
		this.gameObject.AddComponent<DieAction>();
		this.gameObject.AddComponent<RotateAction>();
		// Ability.
		this.gameObject.AddComponent<AbilityTurret>();
		// Aimer.
		this.gameObject.AddComponent<AimerUnit>();
		// Skill.
		this.gameObject.AddComponent<SkillTurret>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// Conduct.
		this.gameObject.AddComponent<ConductSkill>();
		// Range.
		this.gameObject.AddComponent<RangeSkillGrenade>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
		// Correct.
		this.gameObject.AddComponent<PositionCorrector>();
		// Etc.
		MonoSingleton<UtilManager>.Instance.AddChildComponent<AnimationEventSound>("Object", base.transform);
	}
	/// <summary>
	/// Always reports this unit as a token.
	/// </summary>
	public override bool IsToken()
	{
		return true;
	}
	/// <summary>
	/// Returns -1 until SetOwnerId has been called, since that is the field's starting value.
	/// </summary>
	public override int GetOwnerId()
	{
		return ownerId;
	}
	/// <summary>
	/// Stores the given id as is, with no check, so a later call replaces the earlier owner.
	/// </summary>
	public override void SetOwnerId(int theOwnerId)
	{
		ownerId = theOwnerId;
	}

	/// <summary>
	/// Only the name text is overridden here; no explanation text getter is defined for this unit.
	/// </summary>
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierTurret_GetNameTextType;
	}
}
