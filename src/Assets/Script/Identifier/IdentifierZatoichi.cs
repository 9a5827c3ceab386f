/*
 * Describes the Zatoichi unit, which sets a type and kind but no category, with a Warrior basic
 * attack, a WarriorSkill skill slot, the Warrior attack effect, and the same skill range setup as
 * Warrior.
 */
using UnityEngine;

public class IdentifierZatoichi : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.Zatoichi;
		kind = Identifier.Kind.Unit;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		// Same slot mapping as Warrior, so both units share the same two weapon types.
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.WarriorSkill);
	}
	public override Effect.Type GetAttackEffect()
	{
		return Effect.Type.Warrior;
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilityZatoichi>();
		// Skill.
		this.gameObject.AddComponent<SkillZatoichi>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// 範囲.
		this.gameObject.AddComponent<RangeSkill>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierZatoichi_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierZatoichi_GetExplanationTextType;
	}
}
