/*
 * Defines the Dwarf, a Summon-category token unit with one Warrior weapon and only an ability
 * component attached.
 */
using UnityEngine;

public class IdentifierDwarf : Identifier
{
    public IdentifierDwarf()
    {
    }

	protected override void SetType()
	{
		type = Type.Dwarf;
		kind = Kind.Unit;
		category = Category.Summon;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

	/// <summary>
	/// Returns true for every instance; unlike Frog and DefenseTotem, Dwarf keeps no owner id of
	/// its own.
	/// </summary>
	public override bool IsToken()
	{
		return true;
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityDwarf>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierDwarf_GetNameTextType;
	}
}
