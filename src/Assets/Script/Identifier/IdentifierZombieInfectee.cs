/*
 * Describes the ZombieInfectee, a summon-category token with a Warrior basic attack, its ability
 * and a birth component of its own.
 */
using UnityEngine;

public class IdentifierZombieInfectee : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.ZombieInfectee;
		kind = Identifier.Kind.Unit;		
		category = Identifier.Category.Summon;
	}
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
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
		this.gameObject.AddComponent<AbilityZombieInfectee>();
		// Birth.
		this.gameObject.AddComponent<BirthZombieInfectee>();
	}
	/// <summary>
	/// Only the name text is overridden; no explanation text getter is defined.
	/// </summary>
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierZombieInfectee_GetNameTextType;
	}
}
