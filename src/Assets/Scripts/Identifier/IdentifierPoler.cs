/*
 * Defines the Poler as a Move-category unit. Its normal attack maps to the Warrior weapon type and
 * Skill01 to PolerSkill. Its child components are the ability, skill, skill action, the
 * RangeSkillPoler range and the skill explosion range.
 */
using UnityEngine;

public class IdentifierPoler : Identifier {
	public IdentifierPoler()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Poler;
		this.kind = Identifier.Kind.Unit;
		this.category = Identifier.Category.Move;
	}

	protected override void SetWeaponType()
	{
		this.weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		this.weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.PolerSkill);
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityPoler>();
		this.gameObject.AddComponent<SkillPoler>();
		this.gameObject.AddComponent<SkillAction>();
		this.gameObject.AddComponent<RangeSkillPoler>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierPoler_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierPoler_GetExplanationTextType;
	}
}
