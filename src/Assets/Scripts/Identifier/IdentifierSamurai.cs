/*
 * Defines the Samurai as a Summon-category unit that shows the SamuraiAttack effect on hits. Its
 * child components are the ability, skill, skill action, a Samurai-specific skill range and the
 * skill explosion range.
 */
using UnityEngine;

public class IdentifierSamurai : Identifier {
	public IdentifierSamurai()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Samurai;
		this.kind = Identifier.Kind.Unit;
		this.category = Identifier.Category.Summon;
	}

	protected override void SetWeaponType()
	{
		// Normal01 through Normal06 all map to Warrior. A lookup by any of these six kinds gets
		// the same weapon type, and a kind above Normal06 gets no mapping here.
		this.weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		this.weaponTypes.Add(Weapon.Kind.Normal02, Weapon.Type.Warrior);
		this.weaponTypes.Add(Weapon.Kind.Normal03, Weapon.Type.Warrior);
		this.weaponTypes.Add(Weapon.Kind.Normal04, Weapon.Type.Warrior);
		this.weaponTypes.Add(Weapon.Kind.Normal05, Weapon.Type.Warrior);
		this.weaponTypes.Add(Weapon.Kind.Normal06, Weapon.Type.Warrior);
	}

	public override Effect.Type GetAttackEffect()
	{
		return Effect.Type.SamuraiAttack;
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilitySamurai>();
		this.gameObject.AddComponent<SkillSamurai>();
		this.gameObject.AddComponent<SkillAction>();
		this.gameObject.AddComponent<RangeSkillSamurai>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierSamurai_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierSamurai_GetExplanationTextType;
	}
}
