/*
 * Defines the Shield card as a Magic-kind Defence tied to the Shield buff type. It has no weapon
 * mappings. Its child components are the ability, the magic component, the shield range and the
 * magic explosion range.
 */
using UnityEngine;

public class IdentifierShield : Identifier {
	public IdentifierShield()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Shield;
		this.kind = Identifier.Kind.Magic;
		this.category = Identifier.Category.Defence;
		this.buffType = Buff.Type.Shield;
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityShield>();
		this.gameObject.AddComponent<MagicShield>();
		this.gameObject.AddComponent<RangeMagicShield>();
		this.gameObject.AddComponent<RangeMagicExplosion>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierShield_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		// Returns the explanation entry under the enum member name exactly as spelled here.
		return TextType.IdentifierSheild_GetExplanationTextType;
	}
}
