/*
 * Defines the Relocation card as a Magic-kind Move. There are no weapon mappings. AttachComponents
 * adds a relocation aimer, magic conduct, the ability and the magic component, and no range
 * components.
 */
using UnityEngine;

public class IdentifierRelocation : Identifier {
	public IdentifierRelocation()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Relocation;
		this.kind = Identifier.Kind.Magic;
		this.category = Identifier.Category.Move;
	}

	protected override void AttachComponents()
	{
		this.gameObject.AddComponent<AimerMagicRelocation>();
		this.gameObject.AddComponent<ConductMagic>();
		this.gameObject.AddComponent<AbilityRelocation>();
		this.gameObject.AddComponent<MagicRelocation>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierRelocation_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierRelocation_GetExplanationTextType;
	}
}
