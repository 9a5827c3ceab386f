/*
 * Defines the SchoolBully as a Buff-category unit tied to the SchoolBully buff type. It has one
 * Warrior normal attack. Its child components are the ability, skill, skill action, a
 * SchoolBully-specific skill range and the skill explosion range.
 */
using UnityEngine;

public class IdentifierSchoolBully : Identifier {
	public IdentifierSchoolBully()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.SchoolBully;
		this.kind = Identifier.Kind.Unit;
		this.category = Identifier.Category.Buff;
		this.buffType = Buff.Type.SchoolBully;
	}

	protected override void SetWeaponType()
	{
		this.weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilitySchoolBully>();
		this.gameObject.AddComponent<SkillSchoolBully>();
		this.gameObject.AddComponent<SkillAction>();
		this.gameObject.AddComponent<RangeSkillSchoolBully>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierSchoolBully_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierSchoolBully_GetExplanationTextType;
	}
}
