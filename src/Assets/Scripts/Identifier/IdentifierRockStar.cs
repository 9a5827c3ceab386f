/*
 * Defines the RockStar unit. SetType sets no category here. It has one Warrior normal attack and
 * uses the Warrior effect for hits. Its child components are the ability, skill, skill action,
 * grenade skill range and skill explosion range.
 */
using UnityEngine;

public class IdentifierRockStar : Identifier {
	public IdentifierRockStar()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.RockStar;
		this.kind = Identifier.Kind.Unit;
	}

	protected override void SetWeaponType()
	{
		this.weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

	public override Effect.Type GetAttackEffect()
	{
		return Effect.Type.Warrior;
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityRockStar>();
		this.gameObject.AddComponent<SkillRockStar>();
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
		return TextType.IdentifierRockStar_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierRockStar_GetExplanationTextType;
	}
}
