/*
 * Describes the TurretCaptain unit, a summon-category unit tagged with the MissileBase buff type.
 * Both basic weapon slots use the TurretCaptain type, and its skill pairs its own range component
 * with the generic skill explosion range.
 */
using UnityEngine;

public class IdentifierTurretCaptain : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.TurretCaptain;
		kind = Identifier.Kind.Unit;
		category = Identifier.Category.Summon;
		// The buff type is MissileBase, not a TurretCaptain-specific value, so the unit shares
		// that buff type.
		buffType = Buff.Type.MissileBase;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.TurretCaptain);
		// Normal02 repeats the Normal01 type, so both basic slots resolve to the same weapon type.
		weaponTypes.Add(Weapon.Kind.Normal02, Weapon.Type.TurretCaptain);
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilityTurretCaptain>();
		// Skill.
		this.gameObject.AddComponent<SkillTurretCaptain>();
		// Skill action.
		this.gameObject.AddComponent<SkillAction>();
		// Range.
		this.gameObject.AddComponent<RangeSkillTurretCaptain>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
	}
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierTurretCaptain_GetNameTextType;
	}
	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierTurretCaptain_GetExplanationTextType;
	}
}
