/*
 * Defines the ShadowNinja as a Defence-category unit tied to the ShadowNinja buff type. It has a
 * Warrior normal attack and shows the ShadowNinjaAttack effect on hits. Its child components are
 * the ability, skill, skill action, a ShadowNinja-specific skill range and the skill explosion
 * range.
 */
using UnityEngine;

public class IdentifierShadowNinja : Identifier {
	public IdentifierShadowNinja()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.ShadowNinja;
		this.kind = Identifier.Kind.Unit;
		this.category = Identifier.Category.Defence;
		this.buffType = Buff.Type.ShadowNinja;
	}

	protected override void SetWeaponType()
	{
		this.weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

	public override Effect.Type GetAttackEffect()
	{
		return Effect.Type.ShadowNinjaAttack;
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityShadowNinja>();
		this.gameObject.AddComponent<SkillShadowNinja>();
		this.gameObject.AddComponent<SkillAction>();
		this.gameObject.AddComponent<RangeSkillShadowNinja>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierShadowNinja_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierShadowNinja_GetExplanationTextType;
	}
}
