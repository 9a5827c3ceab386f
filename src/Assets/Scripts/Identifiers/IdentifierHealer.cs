/*
 * Defines the Healer unit, a Buff-category unit with one Warrior weapon and a skill chain using
 * RangeSkillHealer and RangeSkillExplosion.
 */
using UnityEngine;

public class IdentifierHealer : Identifier
{
    public IdentifierHealer()
    {
    }

	protected override void SetType()
	{
		type = Type.Healer;
		kind = Kind.Unit;
		category = Category.Buff;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityHealer>();
		gameObject.AddComponent<SkillHealer>();
		gameObject.AddComponent<SkillAction>();
		gameObject.AddComponent<RangeSkillHealer>();
		// Healing is a Magic-kind identifier that adds only ability and magic components, while
		// Healer is a Unit with the full skill chain.
		gameObject.AddComponent<RangeSkillExplosion>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierHealer_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierHealer_GetExplanationTextType;
	}
}
