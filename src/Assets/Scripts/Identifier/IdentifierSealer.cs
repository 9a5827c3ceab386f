/*
 * Defines the Sealer as a Defence-category unit tied to the Sealer buff type. Its normal attack
 * uses the Sealer weapon type. Its child components are the ability, skill, skill action, a
 * Sealer-specific skill range and the skill explosion range.
 */
using UnityEngine;

public class IdentifierSealer : Identifier {
	public IdentifierSealer()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Sealer;
		this.kind = Identifier.Kind.Unit;
		this.category = Identifier.Category.Defence;
		this.buffType = Buff.Type.Sealer;
	}

	protected override void SetWeaponType()
	{
		this.weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Sealer);
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilitySealer>();
		this.gameObject.AddComponent<SkillSealer>();
		this.gameObject.AddComponent<SkillAction>();
		this.gameObject.AddComponent<RangeSkillSealer>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierSealer_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierSealer_GetExplanationTextType;
	}
}
