/*
 * Defines the Paladin unit. SetType sets no category here. It has one Warrior-type normal attack
 * and uses the ArmorManAttack effect for hits. Its child components are the ability and skill, a
 * skill action, and grenade-shaped skill and explosion ranges.
 */
using UnityEngine;

public class IdentifierPaladin : Identifier {
	public IdentifierPaladin()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Paladin;
		this.kind = Identifier.Kind.Unit;
	}

	protected override void SetWeaponType()
	{
		this.weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

	public override Effect.Type GetAttackEffect()
	{
		return Effect.Type.ArmorManAttack;
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityPaladin>();
		this.gameObject.AddComponent<SkillPaladin>();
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
		return TextType.IdentifierPaladin_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierPaladin_GetExplanationTextType;
	}
}
