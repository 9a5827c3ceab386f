/*
 * Describes the TimeBomber unit in the install category. It maps three weapon slots, one each for
 * the basic attack, the skill and the skill explosion, and adds its ability, skill, a SkillAction,
 * a landmine-robot style skill range and its own explosion range.
 */
using UnityEngine;

public class IdentifierTimeBomber : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.TimeBomber;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Install;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.TimeBomber);
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.TimeBomberSkill);
		// Three distinct types: TimeBomber for Normal01, TimeBomberSkill for Skill01 and Grenade
		// for the explosion of the skill.
		weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.Grenade);
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilityTimeBomber>();
		// Skill.
		this.gameObject.AddComponent<SkillTimeBomber>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// Range.
		this.gameObject.AddComponent<RangeSkillLandmineRobot>();
		this.gameObject.AddComponent<RangeSkillExplosionTimeBomber>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierTimeBomber_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierTimeBomber_GetExplanationTextType;
	}
}
