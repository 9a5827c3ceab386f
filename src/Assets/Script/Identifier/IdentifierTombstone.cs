/*
 * Describes the Tombstone unit, a move-category unit tagged with the Pump buff type, whose weapon
 * slots cover only the skill and its explosion. It overrides AttachComponents to build its whole
 * component set, which has damage and die actions but no move, attack or rotate action, plus skill
 * and summon conducts with missile-base summon ranges and a Tombstone birth component.
 */
using UnityEngine;

public class IdentifierTombstone : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.Tombstone;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Move;
		buffType = Buff.Type.Pump;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.IgnoreBuffNotDamageText);
		// Both the skill and its explosion use IgnoreBuffNotDamageText; no Normal slot is
		// registered for this unit.
		weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.IgnoreBuffNotDamageText);
	}
	/// <summary>
	/// Lists every component directly; although the category is Move, no MoveAction or ConductMove
	/// is added, so movement is not part of this set.
	/// </summary>
	protected override void AttachComponents()
	{
		// Animator.
		this.gameObject.AddComponent<AnimatorUnit>();
		// Action manager.
		this.gameObject.AddComponent<ActionManager>();
		// Action.
		this.gameObject.AddComponent<DamageAction>();
		this.gameObject.AddComponent<DieAction>();
		// Aimer.
		this.gameObject.AddComponent<AimerUnit>();
		// Conduct.
		this.gameObject.AddComponent<ConductSkill>();
		this.gameObject.AddComponent<ConductSummon>();
		// Ability.
		this.gameObject.AddComponent<AbilityTombstone>();
		// Skill.
		this.gameObject.AddComponent<SkillTombstone>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// Range.
		this.gameObject.AddComponent<RangeSummonMissileBase>();
		this.gameObject.AddComponent<RangeSummonExplosionMissileBase>();
		this.gameObject.AddComponent<RangeSkillGrenade>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
		// Birth.
		this.gameObject.AddComponent<BirthTombstone>();
		// Correct.
		this.gameObject.AddComponent<PositionCorrector>();
		// Etc.
		MonoSingleton<UtilManager>.Instance.AddChildComponent<AnimationEventSound>("Object", base.transform);
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierTombstone_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierTombstone_GetExplanationTextType;
	}
}
