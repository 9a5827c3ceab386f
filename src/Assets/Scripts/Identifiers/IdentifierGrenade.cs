/*
 * Defines the Grenade unit, an Attack-category unit with a Warrior normal weapon, a skill weapon
 * and a Grenade-type skill explosion, plus grenade range and grenade explosion range components.
 */
using UnityEngine;

public class IdentifierGrenade : Identifier
{
    public IdentifierGrenade()
    {
    }

	protected override void SetType()
	{
		type = Type.Grenade;
		kind = Kind.Unit;
		category = Category.Attack;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		// Skill01 uses IgnoreBuffNotDamageText, the same weapon type DefenseTotem registers under
		// SkillExplosion01; here the Grenade type sits under SkillExplosion01 instead.
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.IgnoreBuffNotDamageText);
		weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.Grenade);
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityGrenade>();
		gameObject.AddComponent<SkillGrenade>();
		gameObject.AddComponent<SkillAction>();
		gameObject.AddComponent<RangeSkillGrenade>();
		gameObject.AddComponent<RangeSkillExplosionGrenade>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierGrenade_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierGrenade_GetExplanationTextType;
	}
}
