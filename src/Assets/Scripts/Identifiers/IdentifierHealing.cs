/*
 * Defines the Healing magic, kind Magic and category Buff, with no weapon override and only
 * ability and MagicHealing components, unlike Duplication and GoBack, which also add range-magic
 * classes.
 */
using UnityEngine;

public class IdentifierHealing : Identifier
{
    public IdentifierHealing()
    {
    }

	protected override void SetType()
	{
		type = Type.Healing;
		kind = Kind.Magic;
		category = Category.Buff;
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityHealing>();
		gameObject.AddComponent<MagicHealing>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierHealing_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierHealing_GetExplanationTextType;
	}
}
