/*
 * Defines the EliteMarineLongTop02 unit, which registers four normal weapon kinds, all of the
 * Grenade type, reports UFOAttack as its attack effect, and adds only its own ability component.
 */
using UnityEngine;

public class IdentifierEliteMarineLongTop02 : Identifier
{
    public IdentifierEliteMarineLongTop02()
    {
    }

	protected override void SetType()
	{
		type = Type.EliteMarineLongTop02;
		kind = Kind.Unit;
		category = Category.Attack;
	}

	protected override void SetWeaponType()
	{
		// Normal01 through Normal04 all map to Grenade, so whichever normal kind is chosen, the
		// weapon type is the same.
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Grenade);
		weaponTypes.Add(Weapon.Kind.Normal02, Weapon.Type.Grenade);
		weaponTypes.Add(Weapon.Kind.Normal03, Weapon.Type.Grenade);
		weaponTypes.Add(Weapon.Kind.Normal04, Weapon.Type.Grenade);
	}

	public override Effect.Type GetAttackEffect()
	{
		// The effect is UFOAttack, not a type named after this unit.
		return Effect.Type.UFOAttack;
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityEliteMarineLongTop02>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierEliteMarineLongTop02_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierEliteMarineLongTop02_GetExplanationTextType;
	}
}
