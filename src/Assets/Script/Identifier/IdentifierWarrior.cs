/*
 * Describes the Warrior unit in the attack category, with a Warrior basic attack, a WarriorSkill
 * skill slot, a Warrior attack effect, and a skill built from its ability, skill, a SkillAction,
 * plain RangeSkill and the generic skill explosion range.
 */
using UnityEngine;

public class IdentifierWarrior : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.Warrior;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Attack;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.WarriorSkill);
	}
	/// <summary>
	/// Returns the Warrior effect; Zatoichi returns this same effect.
	/// </summary>
	public override Effect.Type GetAttackEffect()
	{
		return Effect.Type.Warrior;
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilityWarrior>();
		// Skill.
		this.gameObject.AddComponent<SkillWarrior>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// 範囲.
		this.gameObject.AddComponent<RangeSkill>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierWarrior_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierWarrior_GetExplanationTextType;
	}
}
