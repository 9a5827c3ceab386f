/*
 * Describes the Submarine unit, a buff-category unit carrying the Submarine buff type, with two
 * basic weapon slots. Instead of extending the shared child set, it overrides AttachComponents and
 * lists every component itself: animator, action manager, actions, aimer, the move, attack, skill
 * and summon conducts, their range components, birth, ability, skill, skill action and a position
 * corrector. The animator and birth components are the RobotCar ones, so changes to those classes
 * also affect this unit.
 */
using UnityEngine;

public class IdentifierSubmarine : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.Submarine;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Buff;
		buffType = Buff.Type.Submarine;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Submarine);
		// Normal02 is mapped to the same Submarine weapon type as Normal01, so both basic attack
		// slots look up one weapon type.
		weaponTypes.Add(Weapon.Kind.Normal02, Weapon.Type.Submarine);
	}
	/// <summary>
	/// Overrides AttachComponents rather than AttachChildComponents, as most identifiers here do,
	/// so every component this unit needs has to be listed in this method.
	/// </summary>
	protected override void AttachComponents()
	{
		// Animator.
		this.gameObject.AddComponent<AnimatorRobotCar>();
		// Action manager.
		this.gameObject.AddComponent<ActionManager>();
		// Action.
		this.gameObject.AddComponent<MoveAction>();
		this.gameObject.AddComponent<AttackAction>();
		this.gameObject.AddComponent<DamageAction>();
		this.gameObject.AddComponent<DieAction>();
		this.gameObject.AddComponent<RotateAction>();
		// Aimer.
		this.gameObject.AddComponent<AimerUnit>();
		// Conduct.
		this.gameObject.AddComponent<ConductMove>();
		this.gameObject.AddComponent<ConductAttack>();
		this.gameObject.AddComponent<ConductSkill>();
		this.gameObject.AddComponent<ConductSummon>();
		// Range.
		this.gameObject.AddComponent<RangeSummon>();
		this.gameObject.AddComponent<RangeSummonExplosion>();
		this.gameObject.AddComponent<RangeMove>();
		this.gameObject.AddComponent<RangeAttack>();
		this.gameObject.AddComponent<RangeAttackExplosion>();
		// Birth.
		this.gameObject.AddComponent<BirthRobotCar>();
		// Ability.
		this.gameObject.AddComponent<AbilitySubmarine>();
		// Skill.
		this.gameObject.AddComponent<SkillSubmarine>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// Range.
		this.gameObject.AddComponent<RangeSkillGrenade>();
		// Skill range uses the grenade-style component with the generic skill explosion range.
		this.gameObject.AddComponent<RangeSkillExplosion>();
		// Corrector.
		this.gameObject.AddComponent<PositionCorrector>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierSubmarine_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierSubmarine_GetExplanationTextType;
	}
}
