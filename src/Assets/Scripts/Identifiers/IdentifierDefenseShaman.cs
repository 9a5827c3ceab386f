/*
 * Defines the DefenseShaman unit, a Summon-category unit with one DefenseShaman weapon under
 * Normal01, whose AttachChildComponents adds ability, skill, action and two range components.
 */
using UnityEngine;

public class IdentifierDefenseShaman : Identifier
{
    public IdentifierDefenseShaman()
    {
    }

	protected override void SetType()
	{
		type = Type.DefenseShaman;
		kind = Kind.Unit;
		category = Category.Summon;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.DefenseShaman);
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityDefenseShaman>();
		gameObject.AddComponent<SkillDefenseShaman>();
		gameObject.AddComponent<SkillAction>();
		// The range component here is RangeSkillOffenseShaman, not a DefenseShaman class, so
		// changes to that class also reach this unit.
		gameObject.AddComponent<RangeSkillOffenseShaman>();
		gameObject.AddComponent<RangeSkillExplosion>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierDefenseShaman_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierDefenseShaman_GetExplanationTextType;
	}
}
