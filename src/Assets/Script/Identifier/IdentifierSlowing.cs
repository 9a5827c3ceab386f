/*
 * Describes the Slowing magic card in the buff category; besides type and kind, SetType tags it
 * with the Slowing buff type, and AttachChildComponents adds its ability and magic components.
 */
using UnityEngine;

public class IdentifierSlowing : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.Slowing;
		kind = Identifier.Kind.Magic;
		category = Identifier.Category.Buff;
		buffType = Buff.Type.Slowing;
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilitySlowing>();
		// Magic.
		this.gameObject.AddComponent<MagicSlowing>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierSlowing_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierSlowing_GetExplanationTextType;
	}
}
