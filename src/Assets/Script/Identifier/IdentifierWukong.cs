/*
 * Describes the Wukong unit in the attack category, with a Warrior basic attack and a Grenade
 * skill slot, and a skill built from its ability, skill, a SkillAction, plain RangeSkill and a
 * Wukong-specific explosion range.
 */
using UnityEngine;

public class IdentifierWukong : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.Wukong;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Attack;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.Grenade);
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilityWukong>();
		// Skill.
		this.gameObject.AddComponent<SkillWukong>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// 範囲.
		this.gameObject.AddComponent<RangeSkill>();
		// Only the explosion range is Wukong-specific; the skill range itself is the plain
		// RangeSkill shared with other units.
		this.gameObject.AddComponent<RangeSkillExplosionWukong>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierWukong_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierWukong_GetExplanationTextType;
	}
}
