/*
 * Defines the GermanyMan unit, an Attack-category unit with three normal weapon kinds sharing the
 * GermanyMan type plus separate skill and skill-explosion weapons, and a skill chain ending in its
 * own explosion range component.
 */
using UnityEngine;

public class IdentifierGermanyMan : Identifier
{
    public IdentifierGermanyMan()
    {
    }

	protected override void SetType()
	{
		type = Type.GermanyMan;
		kind = Kind.Unit;
		category = Category.Attack;
	}

	protected override void SetWeaponType()
	{
		// Normal01 to Normal03 all resolve to the same GermanyMan weapon type; only Skill01 and
		// SkillExplosion01 get different ones.
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.GermanyMan);
		weaponTypes.Add(Weapon.Kind.Normal02, Weapon.Type.GermanyMan);
		weaponTypes.Add(Weapon.Kind.Normal03, Weapon.Type.GermanyMan);
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.GermanyManSkill);
		weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.GermanyManSkillExplosion);
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityGermanyMan>();
		gameObject.AddComponent<SkillGermanyMan>();
		gameObject.AddComponent<SkillAction>();
		gameObject.AddComponent<RangeSkillGrenade>();
		// The explosion range class is GermanyMan-specific, while the targeting range reuses
		// RangeSkillGrenade.
		gameObject.AddComponent<RangeSkillExplosionGermanyMan>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierGermanyMan_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierGermanyMan_GetExplanationTextType;
	}
}
