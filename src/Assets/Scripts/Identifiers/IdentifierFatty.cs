/*
 * Defines the Fatty unit, an Install-category unit with its own Fatty weapon type and only an
 * ability and a skill component, without SkillAction or range components.
 */
using UnityEngine;

public class IdentifierFatty : Identifier
{
    public IdentifierFatty()
    {
    }

	protected override void SetType()
	{
		type = Type.Fatty;
		kind = Kind.Unit;
		category = Category.Install;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Fatty);
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityFatty>();
		gameObject.AddComponent<SkillFatty>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierFatty_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierFatty_GetExplanationTextType;
	}
}
