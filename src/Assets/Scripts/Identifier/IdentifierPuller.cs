/*
 * Defines the Puller as a Move-category unit. Its normal attack uses the Grenade weapon type and
 * Skill01 uses PullerSkill. Its child components are the ability, skill and skill action plus the
 * skill explosion range.
 */
using UnityEngine;

public class IdentifierPuller : Identifier {
	public IdentifierPuller()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Puller;
		this.kind = Identifier.Kind.Unit;
		this.category = Identifier.Category.Move;
	}

	protected override void SetWeaponType()
	{
		this.weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Grenade);
		this.weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.PullerSkill);
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityPuller>();
		this.gameObject.AddComponent<SkillPuller>();
		this.gameObject.AddComponent<SkillAction>();
		// The skill range is RangeSkillPoler, the same range component the Poler unit attaches.
		this.gameObject.AddComponent<RangeSkillPoler>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierPuller_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierPuller_GetExplanationTextType;
	}
}
