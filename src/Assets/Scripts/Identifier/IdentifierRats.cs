/*
 * Defines the Rats card as a Magic-kind Summon. Its child components are the ability, the magic
 * component, a Rats-specific range and the magic explosion range. The Rat unit refers back to this
 * type through its illustrationType.
 */
using UnityEngine;

public class IdentifierRats : Identifier {
	public IdentifierRats()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Rats;
		this.kind = Identifier.Kind.Magic;
		this.category = Identifier.Category.Summon;
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityRats>();
		this.gameObject.AddComponent<MagicRats>();
		this.gameObject.AddComponent<RangeMagicRats>();
		this.gameObject.AddComponent<RangeMagicExplosion>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierRats_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierRats_GetExplanationTextType;
	}
}
