/*
 * Describes the Sinking magic card: SetType marks it as an attack-category magic,
 * AttachChildComponents adds its ability and magic components, and the two text getters return its
 * name and explanation text keys.
 */
using UnityEngine;

public class IdentifierSinking : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.Sinking;
		kind = Identifier.Kind.Magic;
		category = Identifier.Category.Attack;
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilitySinking>();
		// Magic.
		this.gameObject.AddComponent<MagicSinking>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierSinking_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierSinking_GetExplanationTextType;
	}
}
