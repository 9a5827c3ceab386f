/*
 * Defines the Discounter unit, a Buff-category unit whose Normal01 weapon is the Grenade type,
 * whose attack effect is DiscounterAttack, and whose AttachChildComponents adds an ability, a
 * skill and a birth component.
 */
using UnityEngine;

public class IdentifierDiscounter : Identifier
{
    public IdentifierDiscounter()
    {
    }

	protected override void SetType()
	{
		type = Type.Discounter;
		kind = Kind.Unit;
		category = Category.Buff;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Grenade);
	}

	public override Effect.Type GetAttackEffect()
	{
		return Effect.Type.DiscounterAttack;
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityDiscounter>();
		gameObject.AddComponent<SkillDiscounter>();
		// A BirthDiscounter is added here, with no SkillAction or range components.
		gameObject.AddComponent<BirthDiscounter>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierDiscounter_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierDiscounter_GetExplanationTextType;
	}
}
