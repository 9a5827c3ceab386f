/*
 * Defines the Defender unit through the Identifier overrides: SetType gives its type, kind,
 * category and buff type, SetWeaponType registers one Warrior weapon, GetAttackEffect reports
 * DefenderAttack, and AttachChildComponents adds its ability, skill, action and range components
 * to the same GameObject.
 */
using UnityEngine;

public class IdentifierDefender : Identifier
{
    public IdentifierDefender()
    {
    }

	protected override void SetType()
	{
		type = Type.Defender;
		kind = Kind.Unit;
		category = Category.Defence;
		// Besides type, kind and category, this identifier also sets a buff type; Ent, GuanYu,
		// Hider and HongGildong do the same.
		buffType = Buff.Type.Defender;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

	public override Effect.Type GetAttackEffect()
	{
		return Effect.Type.DefenderAttack;
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityDefender>();
		gameObject.AddComponent<SkillDefender>();
		gameObject.AddComponent<SkillAction>();
		// The targeting range reuses RangeSkillGrenade, while the explosion range is a
		// Defender-specific class.
		gameObject.AddComponent<RangeSkillGrenade>();
		gameObject.AddComponent<RangeSkillExplosionDefender>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierDefender_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierDefender_GetExplanationTextType;
	}
}
