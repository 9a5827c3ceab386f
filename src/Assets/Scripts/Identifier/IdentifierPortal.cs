/*
 * Defines the Portal as a Magic-kind card in the Move category. There is no SetWeaponType
 * override, so no weapon mappings are added here. AttachComponents adds a portal aimer, magic
 * conduct, the ability, the magic component, and portal and explosion ranges.
 */
using UnityEngine;

public class IdentifierPortal : Identifier {
	public IdentifierPortal()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Portal;
		this.kind = Identifier.Kind.Magic;
		this.category = Identifier.Category.Move;
	}

	protected override void AttachComponents()
	{
		this.gameObject.AddComponent<AimerMagicPortal>();
		this.gameObject.AddComponent<ConductMagic>();
		this.gameObject.AddComponent<AbilityPortal>();
		this.gameObject.AddComponent<MagicPortal>();
		this.gameObject.AddComponent<RangeMagicPortal>();
		this.gameObject.AddComponent<RangeMagicExplosion>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierPortal_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierPortal_GetExplanationTextType;
	}
}
