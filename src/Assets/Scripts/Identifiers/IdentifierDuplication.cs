/*
 * Defines the Duplication magic, kind Magic and category Summon, with no SetWeaponType override;
 * AttachChildComponents adds its ability, a MagicDuplication component and two range-magic
 * components.
 */
using UnityEngine;

public class IdentifierDuplication : Identifier
{
    public IdentifierDuplication()
    {
    }

	protected override void SetType()
	{
		type = Type.Duplication;
		kind = Kind.Magic;
		category = Category.Summon;
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityDuplication>();
		gameObject.AddComponent<MagicDuplication>();
		gameObject.AddComponent<RangeMagicDuplication>();
		// RangeMagicExplosion is the same explosion range class that GoBack attaches.
		gameObject.AddComponent<RangeMagicExplosion>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierDuplication_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierDuplication_GetExplanationTextType;
	}
}
