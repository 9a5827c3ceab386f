/*
 * Defines the Hider unit, an Install-category unit whose buff type is ItemHider, with one Warrior
 * weapon and a skill chain using RangeSkillShadowNinja and RangeSkillExplosion.
 */
using UnityEngine;

public class IdentifierHider : Identifier
{
    public IdentifierHider()
    {
    }

	protected override void SetType()
	{
		type = Type.Hider;
		kind = Kind.Unit;
		category = Category.Install;
		// The buff type is ItemHider, not a value named after Hider itself.
		buffType = Buff.Type.ItemHider;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityHider>();
		gameObject.AddComponent<SkillHider>();
		gameObject.AddComponent<SkillAction>();
		// The range class is named for another unit, so changes to RangeSkillShadowNinja also
		// change Hider.
		gameObject.AddComponent<RangeSkillShadowNinja>();
		gameObject.AddComponent<RangeSkillExplosion>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierHider_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierHider_GetExplanationTextType;
	}
}
