/*
 * Defines the RandomArrow as a Magic-kind Attack card. Its Skill01 maps to the RandomArrow weapon
 * type.
 */
using UnityEngine;

public class IdentifierRandomArrow : Identifier {
	public IdentifierRandomArrow()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.RandomArrow;
		this.kind = Identifier.Kind.Magic;
		this.category = Identifier.Category.Attack;
	}

	protected override void SetWeaponType()
	{
		this.weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.RandomArrow);
	}

	protected override void AttachComponents()
	{
		// Targeting uses AimerMagicBomber. No range components are attached after the magic
		// conduct, ability and magic components.
		this.gameObject.AddComponent<AimerMagicBomber>();
		this.gameObject.AddComponent<ConductMagic>();
		this.gameObject.AddComponent<AbilityRandomArrow>();
		this.gameObject.AddComponent<MagicRandomArrow>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierRandomArrow_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierRandomArrow_GetExplanationTextType;
	}
}
