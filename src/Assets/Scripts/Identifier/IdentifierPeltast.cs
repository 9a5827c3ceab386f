/*
 * Defines the Peltast as a Defence-category unit. Its child components are only the ability and
 * the skill, with no skill action or skill range components.
 */
using UnityEngine;

public class IdentifierPeltast : Identifier {
	public IdentifierPeltast()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Peltast;
		this.kind = Identifier.Kind.Unit;
		this.category = Identifier.Category.Defence;
	}

	protected override void SetWeaponType()
	{
		// Normal01 and Normal02 both map to the Peltast weapon type, so either attack kind
		// resolves to the same weapon.
		this.weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Peltast);
		this.weaponTypes.Add(Weapon.Kind.Normal02, Weapon.Type.Peltast);
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityPeltast>();
		this.gameObject.AddComponent<SkillPeltast>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierPeltast_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierPeltast_GetExplanationTextType;
	}
}
