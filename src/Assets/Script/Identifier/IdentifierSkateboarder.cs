/*
 * Describes the Skateboarder unit, which gets a type and kind but no category, maps only its
 * Normal01 weapon slot to the Warrior weapon type, and adds just its ability component.
 */
using UnityEngine;

public class IdentifierSkateboarder : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.Skateboarder;
		kind = Identifier.Kind.Unit;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilitySkateboarder>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierSkateboarder_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierSkateboarder_GetExplanationTextType;
	}
}
