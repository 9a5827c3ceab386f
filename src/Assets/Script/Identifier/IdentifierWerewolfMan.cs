/*
 * Describes the WerewolfMan unit in the summon category, with one Warrior basic slot and its
 * ability, skill and death components; no SkillAction or range components are added.
 */
using UnityEngine;

public class IdentifierWerewolfMan : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.WerewolfMan;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Summon;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}
	/// <summary>
	/// The death component is WerewolfMan-specific, just as the beast form has its own
	/// DeathWerewolfBeast.
	/// </summary>
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilityWerewolfMan>();
		// Skill.
		this.gameObject.AddComponent<SkillWerewolfMan>();
		// Death.
		this.gameObject.AddComponent<DeathWerewolfMan>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierWerewolfMan_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierWerewolfMan_GetExplanationTextType;
	}
}
