/*
 * Defines the EliteMarineLongTop01 unit, an Attack-category unit with one TurretCaptain weapon and
 * a single ability component, set up the same way as the LongMedium variants.
 */
using UnityEngine;

public class IdentifierEliteMarineLongTop01 : Identifier
{
    public IdentifierEliteMarineLongTop01()
    {
    }

	protected override void SetType()
	{
		type = Type.EliteMarineLongTop01;
		kind = Kind.Unit;
		category = Category.Attack;
	}

	protected override void SetWeaponType()
	{
		// Uses the TurretCaptain weapon type, the same one both LongMedium identifiers register.
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.TurretCaptain);
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityEliteMarineLongTop01>();
    }

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierEliteMarineLongTop01_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierEliteMarineLongTop01_GetExplanationTextType;
	}
}
