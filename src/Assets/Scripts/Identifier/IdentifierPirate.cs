/*
 * Defines the Pirate as a Summon-category unit. Its buffType is PirateCannon, named for the cannon
 * it is linked to rather than for the pirate itself. The normal attack uses the Pirate weapon
 * type. It attaches the ability, skill, skill action, a pirate-specific skill range and the skill
 * explosion range.
 */
using UnityEngine;

public class IdentifierPirate : Identifier {
	public IdentifierPirate()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Pirate;
		this.kind = Identifier.Kind.Unit;
		this.category = Identifier.Category.Summon;
		this.buffType = Buff.Type.PirateCannon;
	}

	protected override void SetWeaponType()
	{
		this.weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Pirate);
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityPirate>();
		this.gameObject.AddComponent<SkillPirate>();
		this.gameObject.AddComponent<SkillAction>();
		this.gameObject.AddComponent<RangeSkillPirate>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierPirate_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierPirate_GetExplanationTextType;
	}
}
