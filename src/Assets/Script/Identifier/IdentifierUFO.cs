/*
 * Describes the UFO unit in the move category: its basic attack uses the Grenade weapon type and a
 * UFO-specific attack effect, and it adds a DeathUFO component next to its ability, skill,
 * SkillAction and ranges.
 */
using UnityEngine;

public class IdentifierUFO : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.UFO;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Move;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Grenade);
	}
	/// <summary>
	/// Overrides the attack effect so this unit's basic attack returns UFOAttack.
	/// </summary>
	public override Effect.Type GetAttackEffect()
	{
		return Effect.Type.UFOAttack;
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilityUFO>();
		// Skill.
		this.gameObject.AddComponent<SkillUFO>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// Death.
		this.gameObject.AddComponent<DeathUFO>();
		// Range.
		this.gameObject.AddComponent<RangeSkillUFO>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierUFO_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierUFO_GetExplanationTextType;
	}
}
