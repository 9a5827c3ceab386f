/*
 * Defines the Pinocchio unit in the Defence category, tied to the Pinocchio buff type. Its single
 * normal attack uses the Warrior weapon type. Its child components are the ability, skill, skill
 * action, grenade skill range and skill explosion range.
 */
using UnityEngine;

public class IdentifierPinocchio : Identifier {
	public IdentifierPinocchio()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Pinocchio;
		this.kind = Identifier.Kind.Unit;
		this.category = Identifier.Category.Defence;
		this.buffType = Buff.Type.Pinocchio;
	}

	protected override void SetWeaponType()
	{
		this.weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityPinocchio>();
		this.gameObject.AddComponent<SkillPinocchio>();
		this.gameObject.AddComponent<SkillAction>();
		this.gameObject.AddComponent<RangeSkillGrenade>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierPinocchio_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierPinocchio_GetExplanationTextType;
	}
}
