/*
 * Defines the Pump as a Buff-category unit tied to the Pump buff type. Its only weapon mapping is
 * a skill explosion that uses IgnoreBuffNotDamageText. AttachComponents adds the whole set itself:
 * a RobotCar animator, damage and death actions, aiming, skill and summon conduct, missile-base
 * summon ranges, a birth component and position correction. It has no move or attack action.
 */
using UnityEngine;

public class IdentifierPump : Identifier {
	public IdentifierPump()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Pump;
		this.kind = Identifier.Kind.Unit;
		this.category = Identifier.Category.Buff;
		this.buffType = Buff.Type.Pump;
	}

	protected override void SetWeaponType()
	{
		this.weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.IgnoreBuffNotDamageText);
	}

	protected override void AttachComponents()
	{
		// The animator is AnimatorRobotCar, the same animator the RobotCar unit uses.
		this.gameObject.AddComponent<AnimatorRobotCar>();
		this.gameObject.AddComponent<ActionManager>();
		this.gameObject.AddComponent<DamageAction>();
		this.gameObject.AddComponent<DieAction>();
		this.gameObject.AddComponent<AimerUnit>();
		this.gameObject.AddComponent<ConductSkill>();
		this.gameObject.AddComponent<ConductSummon>();

		this.gameObject.AddComponent<AbilityPump>();
		this.gameObject.AddComponent<SkillPump>();
		this.gameObject.AddComponent<SkillAction>();
		this.gameObject.AddComponent<RangeSummonMissileBase>();
		this.gameObject.AddComponent<RangeSummonExplosionMissileBase>();
		this.gameObject.AddComponent<BirthPump>();
		this.gameObject.AddComponent<PositionCorrector>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierPump_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierPump_GetExplanationTextType;
	}
}
