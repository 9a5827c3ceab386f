/*
 * Defines the EliteMarineLongMedium02 unit, set up like LongMedium01 in kind, category and weapon,
 * and differing only in its type value, ability class and text entries.
 */
using UnityEngine;

public class IdentifierEliteMarineLongMedium02 : Identifier
{
    public IdentifierEliteMarineLongMedium02()
    {
    }

	protected override void SetType()
	{
		type = Type.EliteMarineLongMedium02;
		kind = Kind.Unit;
		category = Category.Attack;
	}

	protected override void SetWeaponType()
	{
		// Shares the TurretCaptain weapon type with LongMedium01 and LongTop01.
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.TurretCaptain);
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityEliteMarineLongMedium02>();
    }

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierEliteMarineLongMedium02_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierEliteMarineLongMedium02_GetExplanationTextType;
	}
}
