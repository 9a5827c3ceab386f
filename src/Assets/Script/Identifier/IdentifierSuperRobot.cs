/*
 * Describes the SuperRobot unit in the attack category, with its own basic weapon type and a skill
 * built from its ability, skill, a SkillAction, a grenade-style skill range and a
 * SuperRobot-specific explosion range.
 */
using UnityEngine;

public class IdentifierSuperRobot : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.SuperRobot;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Attack;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.SuperRobot);
		// The explosion slot, not a Skill01 slot, is mapped here, so the skill explosion is the
		// only skill-side entry and it uses the Grenade type.
		weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.Grenade);
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilitySuperRobot>();
		// Skill.
		this.gameObject.AddComponent<SkillSuperRobot>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// Range For Test.
		this.gameObject.AddComponent<RangeSkillGrenade>();
		this.gameObject.AddComponent<RangeSkillExplosionSuperRobot>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierSuperRobot_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierSuperRobot_GetExplanationTextType;
	}
}
