/*
 * Describes the SummonPlace unit, a move-category unit tagged with the SummonPlace buff type. It
 * registers no weapon slots and overrides AttachComponents to build its whole component set
 * itself: it can move, take damage, die and rotate, and it has skill and summon conducts but no
 * attack action or attack conduct.
 */
using UnityEngine;

public class IdentifierSummonPlace : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.SummonPlace;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Move;
		// The buff type is set even though the category is Move, so this unit carries both values.
		buffType = Buff.Type.SummonPlace;
	}
	/// <summary>
	/// Builds the full set here instead of in AttachChildComponents; the summon, move and skill
	/// range components are all added, but no attack range.
	/// </summary>
	protected override void AttachComponents()
	{
		// Animator.
		this.gameObject.AddComponent<AnimatorRobotCar>();
		// Action manager.
		this.gameObject.AddComponent<ActionManager>();
		// Action.
		this.gameObject.AddComponent<MoveAction>();
		this.gameObject.AddComponent<DamageAction>();
		this.gameObject.AddComponent<DieAction>();
		this.gameObject.AddComponent<RotateAction>();
		// Aimer.
		this.gameObject.AddComponent<AimerUnit>();
		// Conduct.
		this.gameObject.AddComponent<ConductMove>();
		this.gameObject.AddComponent<ConductSkill>();
		this.gameObject.AddComponent<ConductSummon>();
		// Ability.
		this.gameObject.AddComponent<AbilitySummonPlace>();
		// Skill.
		this.gameObject.AddComponent<SkillSummonPlace>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// Range.
		this.gameObject.AddComponent<RangeSummon>();
		this.gameObject.AddComponent<RangeSummonExplosion>();
		this.gameObject.AddComponent<RangeMove>();
		this.gameObject.AddComponent<RangeSkillGrenade>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
		// Corrector.
		this.gameObject.AddComponent<PositionCorrector>();
		// Etc.
		MonoSingleton<UtilManager>.Instance.AddChildComponent<AnimationEventSound>("Object", base.transform);
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierSummonPlace_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierSummonPlace_GetExplanationTextType;
	}
}
