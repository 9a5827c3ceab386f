/*
 * Describes the SnowWhite unit in the summon category, with its own weapon type for the basic
 * attack and a skill set up through a SkillAction plus SnowWhite-specific skill and explosion
 * range components.
 */
using UnityEngine;

public class IdentifierSnowWhite : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.SnowWhite;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Summon;
	}
	protected override void SetWeaponType()
	{
		// Only the Normal01 slot is mapped, and it uses a SnowWhite-specific weapon type rather
		// than the shared Warrior type.
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.SnowWhite);
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilitySnowWhite>();
		// Skill.
		this.gameObject.AddComponent<SkillSnowWhite>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// Range For Test.
		this.gameObject.AddComponent<RangeSkillSnowWhite>();
		this.gameObject.AddComponent<RangeSkillExplosionSnowWhite>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierSnowWhite_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierSnowWhite_GetExplanationTextType;
	}
}
