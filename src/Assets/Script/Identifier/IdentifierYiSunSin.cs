/*
 * Describes the YiSunSin unit, a buff-category unit tagged with the YiSunSin buff type. It has its
 * own basic weapon type and attack effect, and a skill built from its ability, skill, a
 * SkillAction, a grenade-style skill range and its own explosion range.
 */
using UnityEngine;

public class IdentifierYiSunSin : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.YiSunSin;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Buff;
		buffType = Buff.Type.YiSunSin;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.YiSunSin);
	}
	/// <summary>
	/// Overrides the attack effect so this unit's basic attack returns YiSunSinAttack.
	/// </summary>
	public override Effect.Type GetAttackEffect()
	{
		return Effect.Type.YiSunSinAttack;
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilityYiSunSin>();
		// Skill.
		this.gameObject.AddComponent<SkillYiSunSin>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// Range For Test.
		this.gameObject.AddComponent<RangeSkillGrenade>();
		this.gameObject.AddComponent<RangeSkillExplosionYiSunSin>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierYiSunSin_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierYiSunSin_GetExplanationTextType;
	}
}
