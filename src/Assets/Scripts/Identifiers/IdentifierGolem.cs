/*
 * Defines the Golem unit with one Warrior weapon, the GolemAttack effect, and only its ability
 * component.
 */
using UnityEngine;

public class IdentifierGolem : Identifier
{
    public IdentifierGolem()
    {
    }

	protected override void SetType()
	{
		type = Type.Golem;
		// As with Fighter, no category is set here, so the category keeps whatever value it had
		// before.
		kind = Kind.Unit;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

	public override Effect.Type GetAttackEffect()
	{
		return Effect.Type.GolemAttack;
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityGolem>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierGolem_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierGolem_GetExplanationTextType;
	}
}
