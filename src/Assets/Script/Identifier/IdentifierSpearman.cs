/*
 * Describes the Spearman unit in the attack category: both its basic and skill slots use the
 * Warrior weapon type, and its skill gets a plain RangeSkill paired with a Spearman-specific
 * explosion range.
 */
using UnityEngine;

public class IdentifierSpearman : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.Spearman;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Attack;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		// Skill01 reuses the same Warrior type as Normal01, so the skill and the basic attack
		// share one weapon type.
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.Warrior);
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilitySpearman>();
		// Skill.
		this.gameObject.AddComponent<SkillSpearman>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// Range.
		this.gameObject.AddComponent<RangeSkill>();
		this.gameObject.AddComponent<RangeSkillExplosionSpearman>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierSpearman_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierSpearman_GetExplanationTextType;
	}
}
