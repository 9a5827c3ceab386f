/*
 * Defines the GoBack magic, kind Magic and category Summon, with no weapon override, attaching
 * ability, magic and two range-magic components.
 */
using UnityEngine;

public class IdentifierGoBack : Identifier
{
    public IdentifierGoBack()
    {
    }

	protected override void SetType()
	{
		type = Type.GoBack;
		kind = Kind.Magic;
		category = Category.Summon;
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityGoBack>();
		gameObject.AddComponent<MagicGoBack>();
		gameObject.AddComponent<RangeMagicGoBack>();
		// Shares RangeMagicExplosion with Duplication; only the first range class is specific to
		// GoBack.
		gameObject.AddComponent<RangeMagicExplosion>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierGoBack_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierGoBack_GetExplanationTextType;
	}
}
