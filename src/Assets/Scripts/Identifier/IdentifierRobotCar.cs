/*
 * Defines the RobotCar as a Move-category unit tied to the RobotCar buff type, with a single
 * Warrior normal attack. AttachComponents builds the full component set itself.
 */
using UnityEngine;

public class IdentifierRobotCar : Identifier {
	public IdentifierRobotCar()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.RobotCar;
		this.kind = Identifier.Kind.Unit;
		this.category = Identifier.Category.Move;
		this.buffType = Buff.Type.RobotCar;
	}

	protected override void SetWeaponType()
	{
		this.weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

	protected override void AttachComponents()
	{
		this.gameObject.AddComponent<AnimatorRobotCar>();
		this.gameObject.AddComponent<ActionManager>();
		this.gameObject.AddComponent<MoveAction>();
		this.gameObject.AddComponent<AttackAction>();
		this.gameObject.AddComponent<DamageAction>();
		this.gameObject.AddComponent<DieAction>();
		this.gameObject.AddComponent<RotateAction>();
		this.gameObject.AddComponent<AimerUnit>();
		this.gameObject.AddComponent<ConductMove>();
		this.gameObject.AddComponent<ConductAttack>();
		this.gameObject.AddComponent<ConductSkill>();
		this.gameObject.AddComponent<ConductSummon>();
		this.gameObject.AddComponent<RangeSummon>();
		this.gameObject.AddComponent<RangeSummonExplosion>();
		this.gameObject.AddComponent<RangeMove>();
		this.gameObject.AddComponent<RangeAttack>();
		this.gameObject.AddComponent<RangeAttackExplosion>();
		this.gameObject.AddComponent<BirthRobotCar>();
		this.gameObject.AddComponent<AbilityRobotCar>();
		this.gameObject.AddComponent<SkillRobotCar>();
		this.gameObject.AddComponent<SkillAction>();
		this.gameObject.AddComponent<RangeSkillRobotCar>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
		this.gameObject.AddComponent<PositionCorrector>();
		// AnimationEventSound is attached through UtilManager with the name "Object" under this
		// transform, not on the root game object.
		MonoSingleton<UtilManager>.Instance.AddChildComponent<AnimationEventSound>("Object", this.transform);
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierRobotCar_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierRobotCar_GetExplanationTextType;
	}
}
