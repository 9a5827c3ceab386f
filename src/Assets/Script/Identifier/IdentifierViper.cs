/*
 * Describes the Viper unit in the attack category with Viper and ViperSkill weapon types for its
 * basic attack and skill.
 */
using UnityEngine;

public class IdentifierViper : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.Viper;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Attack;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Viper);
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.ViperSkill);
	}
	/// <summary>
	/// Adds only the ability and skill; unlike most skill units here, no SkillAction or range
	/// components are attached.
	/// </summary>
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilityViper>();
		// Skill.
		this.gameObject.AddComponent<SkillViper>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierViper_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierViper_GetExplanationTextType;
	}
}
