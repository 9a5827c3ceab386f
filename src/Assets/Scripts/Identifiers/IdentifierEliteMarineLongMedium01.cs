/*
 * Defines the EliteMarineLongMedium01 unit, an Attack-category unit whose single Normal01 weapon
 * reuses the TurretCaptain weapon type and whose only added component is its own ability class.
 */
using UnityEngine;

public class IdentifierEliteMarineLongMedium01 : Identifier
{
    public IdentifierEliteMarineLongMedium01()
    {
    }

	protected override void SetType()
	{
		type = Type.EliteMarineLongMedium01;
		kind = Kind.Unit;
		category = Category.Attack;
	}

	protected override void SetWeaponType()
	{
		// The weapon type is TurretCaptain's, so changes to that weapon type also affect this
		// unit.
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.TurretCaptain);
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityEliteMarineLongMedium01>();
    }

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierEliteMarineLongMedium01_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierEliteMarineLongMedium01_GetExplanationTextType;
	}
}
