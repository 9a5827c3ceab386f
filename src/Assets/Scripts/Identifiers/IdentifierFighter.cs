/*
 * Defines the Fighter unit with a Warrior weapon under Normal01, a WarriorSkill weapon under
 * Skill01, and only an ability component attached.
 */
using UnityEngine;

public class IdentifierFighter : Identifier
{
    public IdentifierFighter()
    {
    }

	protected override void SetType()
	{
		type = Type.Fighter;
		// No category is assigned here, so the category stays whatever it was before this override
		// ran.
		kind = Kind.Unit;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.WarriorSkill);
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityFighter>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierFighter_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierFighter_GetExplanationTextType;
	}
}
