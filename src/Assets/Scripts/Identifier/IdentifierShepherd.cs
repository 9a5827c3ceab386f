/*
 * Defines the Shepherd as a Buff-category unit with one Warrior normal attack. Its child
 * components are the ability, skill, skill action and the skill explosion range.
 */
using UnityEngine;

public class IdentifierShepherd : Identifier {
	public IdentifierShepherd()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Shepherd;
		this.kind = Identifier.Kind.Unit;
		this.category = Identifier.Category.Buff;
	}

	protected override void SetWeaponType()
	{
		this.weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityShepherd>();
		this.gameObject.AddComponent<SkillShepherd>();
		this.gameObject.AddComponent<SkillAction>();
		// The skill range is RangeSkillMadScientist, not a Shepherd-specific range component.
		this.gameObject.AddComponent<RangeSkillMadScientist>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierShepherd_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierShepherd_GetExplanationTextType;
	}
}
