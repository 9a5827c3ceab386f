/*
 * Defines the GuanYu unit, a Move-category unit with the GuanYu buff type, two Warrior normal
 * weapons, dedicated skill and skill-explosion weapons, the GuanYuAttack effect, and a skill chain
 * using the Poler range and RangeSkillExplosion.
 */
using UnityEngine;

public class IdentifierGuanYu : Identifier
{
    public IdentifierGuanYu()
    {
    }

	protected override void SetType()
	{
		type = Type.GuanYu;
		kind = Kind.Unit;
		category = Category.Move;
		buffType = Buff.Type.GuanYu;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		// Normal01 and Normal02 both map to Warrior, so either normal kind gives the same weapon
		// type.
		weaponTypes.Add(Weapon.Kind.Normal02, Weapon.Type.Warrior);
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.GuanYuSkill);
		weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.GuanYuSkillExplosion);
	}

	public override Effect.Type GetAttackEffect()
	{
		return Effect.Type.GuanYuAttack;
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityGuanYu>();
		gameObject.AddComponent<SkillGuanYu>();
		gameObject.AddComponent<SkillAction>();
		// RangeSkillPoler is a range class named for another unit, reused here for GuanYu's skill.
		gameObject.AddComponent<RangeSkillPoler>();
		gameObject.AddComponent<RangeSkillExplosion>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierGuanYu_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierGuanYu_GetExplanationTextType;
	}
}
