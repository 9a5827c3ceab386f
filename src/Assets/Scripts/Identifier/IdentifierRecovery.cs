/*
 * Defines the Recovery card as a Magic-kind Buff. It has no weapon mappings. Its child components
 * are the ability, the magic component and the magic explosion range.
 */
using UnityEngine;

public class IdentifierRecovery : Identifier {
	public IdentifierRecovery()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Recovery;
		this.kind = Identifier.Kind.Magic;
		this.category = Identifier.Category.Buff;
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityRecovery>();
		this.gameObject.AddComponent<MagicRecovery>();
		// The range component is RangeMagicShield, the same one the Shield card attaches.
		this.gameObject.AddComponent<RangeMagicShield>();
		this.gameObject.AddComponent<RangeMagicExplosion>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierRecovery_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierRecovery_GetExplanationTextType;
	}
}
