/*
 * Defines the Poisoner as a Buff-category unit with three weapon mappings. Its child components
 * are the ability, skill, skill action, a Poisoner skill range and the skill explosion range.
 */
using UnityEngine;

public class IdentifierPoisoner : Identifier {
	public IdentifierPoisoner()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Poisoner;
		this.kind = Identifier.Kind.Unit;
		this.category = Identifier.Category.Buff;
	}

	protected override void SetWeaponType()
	{
		// The normal attack reuses the TurretCaptain weapon type, Skill01 uses PoisonerSkill, and
		// SkillExplosion01 uses the Grenade weapon type.
		this.weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.TurretCaptain);
		this.weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.PoisonerSkill);
		this.weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.Grenade);
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityPoisoner>();
		this.gameObject.AddComponent<SkillPoisoner>();
		this.gameObject.AddComponent<SkillAction>();
		this.gameObject.AddComponent<RangeSkillPoisoner>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierPoisoner_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierPoisoner_GetExplanationTextType;
	}
}
