/*
 * Defines the Ent unit, an Install-category unit that also sets the Ent buff type, with one
 * Warrior weapon and skill components built on RangeSkillLandmineRobot and RangeSkillExplosion.
 */
using UnityEngine;

public class IdentifierEnt : Identifier
{
    public IdentifierEnt()
    {
    }

	protected override void SetType()
	{
		type = Type.Ent;
		kind = Kind.Unit;
		category = Category.Install;
		buffType = Buff.Type.Ent;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityEnt>();
		gameObject.AddComponent<SkillEnt>();
		gameObject.AddComponent<SkillAction>();
		// The range shape comes from RangeSkillLandmineRobot, a class named for another unit, so
		// changing it changes Ent too.
		gameObject.AddComponent<RangeSkillLandmineRobot>();
		gameObject.AddComponent<RangeSkillExplosion>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierEnt_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierEnt_GetExplanationTextType;
	}
}
