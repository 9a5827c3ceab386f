/*
 * Defines the EliteMarineShortTop01 unit, an Attack-category unit with a Warrior weapon, the
 * Warrior attack effect and only its own ability component.
 */
using UnityEngine;

public class IdentifierEliteMarineShortTop01 : Identifier
{
    public IdentifierEliteMarineShortTop01()
    {
    }

	protected override void SetType()
	{
		type = Type.EliteMarineShortTop01;
		kind = Kind.Unit;
		category = Category.Attack;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

	public override Effect.Type GetAttackEffect()
	{
		// Returns Effect.Type.Warrior, the effect that shares its name with the weapon type,
		// instead of an effect named for this unit.
		return Effect.Type.Warrior;
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityEliteMarineShortTop01>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierEliteMarineShortTop01_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierEliteMarineShortTop01_GetExplanationTextType;
	}
}
