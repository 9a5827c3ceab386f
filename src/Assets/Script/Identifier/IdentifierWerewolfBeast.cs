/*
 * Describes the WerewolfBeast, a summon-category token with two Warrior basic slots, its own
 * attack effect, and ability, skill and death components but no SkillAction or range components.
 */
using UnityEngine;

public class IdentifierWerewolfBeast : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.WerewolfBeast;
		kind = Identifier.Kind.Unit;
		// Unlike the other identifiers here, this one sets illustrationType, pointing it at
		// WerewolfMan instead of its own type.
		illustrationType = Identifier.Type.WerewolfMan;
		category = Identifier.Category.Summon;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		weaponTypes.Add(Weapon.Kind.Normal02, Weapon.Type.Warrior);
	}
	public override Effect.Type GetAttackEffect()
	{
		return Effect.Type.WerewolfBeastAttack;
	}
	/// <summary>
	/// Always reports this unit as a token.
	/// </summary>
	public override bool IsToken()
	{
		return true;
	}
	protected override void AttachChildComponents()
	{
		// Ability.
		this.gameObject.AddComponent<AbilityWerewolfBeast>();
		// Skill.
		this.gameObject.AddComponent<SkillWerewolfBeast>();
		// Death.
		this.gameObject.AddComponent<DeathWerewolfBeast>();
	}
	/// <summary>
	/// Only the name text is overridden; no explanation text getter is defined.
	/// </summary>
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierWerewolfBeast_GetNameTextType;
	}
}
