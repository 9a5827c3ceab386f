/*
 * Describes the Triceratops unit in the attack category, with a Warrior basic attack and a
 * TriceratopsSkill skill slot, and Triceratops-specific skill and explosion range components added
 * next to its ability, skill and SkillAction.
 */
using UnityEngine;

public class IdentifierTriceratops : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.Triceratops;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Attack;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		// Only the skill slot uses a Triceratops-specific weapon type; the basic attack shares
		// Warrior with many other units.
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.TriceratopsSkill);
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilityTriceratops>();
		// Skill.
		this.gameObject.AddComponent<SkillTriceratops>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// Range.
		this.gameObject.AddComponent<RangeSkillTriceratops>();
		this.gameObject.AddComponent<RangeSkillExplosionTriceratops>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierTriceratops_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierTriceratops_GetExplanationTextType;
	}
}
