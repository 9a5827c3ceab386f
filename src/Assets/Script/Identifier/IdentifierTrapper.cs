/*
 * Describes the Trapper unit in the install category: a Warrior basic attack, a TrapperSkill skill
 * slot, and a skill built from its ability, skill, a SkillAction, a landmine-robot style range and
 * the generic skill explosion range.
 */
using UnityEngine;

public class IdentifierTrapper : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.Trapper;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Install;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.TrapperSkill);
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilityTrapper>();
		// Skill.
		this.gameObject.AddComponent<SkillTrapper>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// Range.
		this.gameObject.AddComponent<RangeSkillLandmineRobot>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierTrapper_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierTrapper_GetExplanationTextType;
	}
	
}
