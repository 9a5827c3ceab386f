/*
 * Defines the EnergySword unit, a Move-category unit with one Warrior weapon and ability, skill,
 * action, grenade range and EnergySword explosion range components.
 */
using UnityEngine;

public class IdentifierEnergySword : Identifier
{
    public IdentifierEnergySword()
    {
    }

	protected override void SetType()
	{
		type = Type.EnergySword;
		kind = Kind.Unit;
		category = Category.Move;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityEnergySword>();
		gameObject.AddComponent<SkillEnergySword>();
		gameObject.AddComponent<SkillAction>();
		// The targeting range reuses RangeSkillGrenade, which Defender, GermanyMan and Grenade
		// also attach.
		gameObject.AddComponent<RangeSkillGrenade>();
		gameObject.AddComponent<RangeSkillExplosionEnergySword>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierEnergySword_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierEnergySword_GetExplanationTextType;
	}
}
