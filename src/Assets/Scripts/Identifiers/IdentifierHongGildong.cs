/*
 * Defines the HongGildong unit, a Summon-category unit with the HongGildong buff type, a Warrior
 * weapon and its own weapon type as its normal attacks, the HongGildongAttack effect, and a skill
 * chain with its own range class.
 */
using UnityEngine;

public class IdentifierHongGildong : Identifier
{
    public IdentifierHongGildong()
    {
    }

	protected override void SetType()
	{
		type = Type.HongGildong;
		kind = Kind.Unit;
		category = Category.Summon;
		buffType = Buff.Type.HongGildong;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		// The two normal kinds differ here: Normal01 is Warrior and Normal02 is the HongGildong
		// type, so which normal kind is picked changes the weapon.
		weaponTypes.Add(Weapon.Kind.Normal02, Weapon.Type.HongGildong);
	}

	public override Effect.Type GetAttackEffect()
	{
		return Effect.Type.HongGildongAttack;
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityHongGildong>();
		gameObject.AddComponent<SkillHongGildong>();
		gameObject.AddComponent<SkillAction>();
		gameObject.AddComponent<RangeSkillHongGildong>();
		gameObject.AddComponent<RangeSkillExplosion>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierHongGildong_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierHongGildong_GetExplanationTextType;
	}
}
