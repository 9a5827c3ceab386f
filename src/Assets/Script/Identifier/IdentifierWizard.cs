/*
 * Describes the Wizard unit in the attack category, with a Warrior basic attack, a Grenade skill
 * slot, and a skill built from its ability, skill, a SkillAction, plain RangeSkill and the generic
 * skill explosion range.
 */
using UnityEngine;

public class IdentifierWizard : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.Wizard;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Attack;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		// The skill slot uses Grenade while the basic slot uses Warrior, so the two are looked up
		// under different weapon types.
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.Grenade);
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilityWizard>();
		// Skill.
		this.gameObject.AddComponent<SkillWizard>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// 範囲.
		this.gameObject.AddComponent<RangeSkill>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierWizard_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierWizard_GetExplanationTextType;
	}
}
