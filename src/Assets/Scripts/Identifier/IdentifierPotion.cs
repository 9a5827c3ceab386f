/*
 * Defines the Potion as a Magic-kind Buff. It has no weapon mappings. Its only child components
 * are the ability and the magic component, with no range components.
 */
using UnityEngine;

public class IdentifierPotion : Identifier {
	public IdentifierPotion()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Potion;
		this.kind = Identifier.Kind.Magic;
		this.category = Identifier.Category.Buff;
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityPotion>();
		this.gameObject.AddComponent<MagicPotion>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierPotion_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierPotion_GetExplanationTextType;
	}
}
