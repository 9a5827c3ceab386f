/*
 * Defines the Frog, a Summon-category token unit that records an owner id and attaches ability,
 * skill and death components.
 */
using UnityEngine;

public class IdentifierFrog : Identifier
{
    /// <summary>
    /// Starts at -1 and keeps that value until SetOwnerId is called, so GetOwnerId gives -1 for a
    /// frog with no recorded owner.
    /// </summary>
    private int ownerId = -1;

    public IdentifierFrog()
    {
    }

	protected override void SetType()
	{
		type = Type.Frog;
		kind = Kind.Unit;
		category = Category.Summon;
	}

	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

	public override bool IsToken()
	{
		return true;
	}

	public override int GetOwnerId()
	{
		return ownerId;
	}

	public override void SetOwnerId(int theOwnerId)
	{
		ownerId = theOwnerId;
	}

	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityFrog>();
		gameObject.AddComponent<SkillFrog>();
		// DeathFrog is attached alongside the skill, with no SkillAction or range components.
		gameObject.AddComponent<DeathFrog>();
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierFrog_GetNameTextType;
	}
}
