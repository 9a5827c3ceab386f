/*
 * Defines the Silence card as a Magic-kind Buff tied to the Silence buff type. It has no weapon
 * mappings. Its only child components are the ability and the magic component, with no range
 * components.
 */
using UnityEngine;

public class IdentifierSilence : Identifier {
	public IdentifierSilence()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Silence;
		this.kind = Identifier.Kind.Magic;
		this.category = Identifier.Category.Buff;
		this.buffType = Buff.Type.Silence;
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilitySilence>();
		this.gameObject.AddComponent<MagicSilence>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierSilence_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierSilence_GetExplanationTextType;
	}
}
