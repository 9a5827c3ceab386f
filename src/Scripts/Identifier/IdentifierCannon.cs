/*
 * Identifies the cannon as a unit with a single Cannon normal weapon and a Cannon attack effect.
 */
using UnityEngine;

public class IdentifierCannon : Identifier 
{
	protected override void SetType()
	{
		type = Type.Cannon;
		// category is not set, so it stays at Category.None.
		kind = Kind.Unit;
	}
	
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Cannon);
	}

    public override Effect.Type GetAttackEffect()
    {
        return Effect.Type.Cannon;
    }

    protected override void AttachChildComponents()
	{
        // Only the ability is added on top of the base unit set, so there is no skill.
        gameObject.AddComponent <AbilityCannon>();
	}

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierCannon_GetNameTextType;
    }
    
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierCannon_GetExplanationTextType;
    }
}
