/*
 * Describes the Zombie unit in the summon category, with a Zombie basic weapon type and only its
 * ability and skill components; no SkillAction or range components are added.
 */
using UnityEngine;

public class IdentifierZombie : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.Zombie;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Summon;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Zombie);
	}
	/// <summary>
	/// The skill component is attached without a SkillAction, unlike most units here with a skill.
	/// </summary>
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilityZombie>();
		// Skill.
		this.gameObject.AddComponent<SkillZombie>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierZombie_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierZombie_GetExplanationTextType;
	}
}
