/*
 * Defines the Shover as an Install-category unit. Its normal attack uses the Shover weapon type.
 * Its child components are the ability, skill, skill action and the skill explosion range.
 */
using UnityEngine;

public class IdentifierShover : Identifier {
	public IdentifierShover()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Shover;
		this.kind = Identifier.Kind.Unit;
		this.category = Identifier.Category.Install;
	}

	protected override void SetWeaponType()
	{
		this.weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Shover);
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityShover>();
		this.gameObject.AddComponent<SkillShover>();
		this.gameObject.AddComponent<SkillAction>();
		// The skill range is RangeSkillLandmineRobot rather than a Shover-specific range.
		this.gameObject.AddComponent<RangeSkillLandmineRobot>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierShover_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierShover_GetExplanationTextType;
	}
}
