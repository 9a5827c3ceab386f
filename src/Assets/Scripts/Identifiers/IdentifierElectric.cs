/*
 * Defines the Electric unit, an Attack-category unit with three weapon entries for its normal
 * attack, its skill and the skill's explosion, and a skill chain that ends in
 * RangeSkillExplosionElectric.
 */
using UnityEngine;

public class IdentifierElectric : Identifier
{
    public IdentifierElectric()
    {
    }

	protected override void SetType()
	{
		type = Type.Electric;
		kind = Kind.Unit;
		category = Category.Attack;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Electric);
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.ElectricSkill);
		// SkillExplosion01 gets its own weapon type here, and this file pairs it with an
		// Electric-specific explosion range component rather than the plain RangeSkillExplosion.
		weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.ElectricSkillExplosion);
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityElectric>();
		gameObject.AddComponent<SkillElectric>();
		gameObject.AddComponent<SkillAction>();
		// Plain RangeSkill is used here instead of a range class named for a unit.
		gameObject.AddComponent<RangeSkill>();
		gameObject.AddComponent<RangeSkillExplosionElectric>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierElectric_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierElectric_GetExplanationTextType;
	}
}
