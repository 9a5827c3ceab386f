/*
 * Defines the Dracula unit, a Buff-category unit with a Warrior weapon under Normal01 and a
 * DraculaSkill weapon under Skill01, plus ability, skill, action and range components added by
 * AttachChildComponents.
 */
using UnityEngine;

public class IdentifierDracula : Identifier
{
    public IdentifierDracula()
    {
    }

	protected override void SetType()
	{
		type = Type.Dracula;
		kind = Kind.Unit;
		category = Category.Buff;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.DraculaSkill);
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityDracula>();
		gameObject.AddComponent<SkillDracula>();
		gameObject.AddComponent<SkillAction>();
		// The targeting range is Dracula-specific, while the explosion range is the
		// RangeSkillExplosion class that several units here also attach.
		gameObject.AddComponent<RangeSkillDracula>();
		gameObject.AddComponent<RangeSkillExplosion>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierDracula_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierDracula_GetExplanationTextType;
	}
}
