/*
 * Describes the Smaug unit in the attack category. SetWeaponType maps two weapon slots, and
 * AttachChildComponents adds its ability, its skill, a SkillAction, and grenade-style skill range
 * with a Smaug-free generic grenade range and a grenade explosion range.
 */
using UnityEngine;

public class IdentifierSmaug : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.Smaug;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Attack;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		// The skill slot is mapped to Grenade while the basic Normal01 slot stays Warrior, so the
		// two attacks are looked up under different weapon types.
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.Grenade);
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilitySmaug>();
		// Skill.
		this.gameObject.AddComponent<SkillSmaug>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// Range For Test.
		this.gameObject.AddComponent<RangeSkillGrenade>();
		this.gameObject.AddComponent<RangeSkillExplosionGrenade>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierSmaug_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierSmaug_GetExplanationTextType;
	}
}
