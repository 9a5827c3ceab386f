/*
 * Identifies the armor man as a unit with a single Warrior normal weapon and a custom attack
 * effect.
 */
using UnityEngine;

public class IdentifierArmorMan : Identifier 
{
	protected override void SetType()
	{
		// category is not set here, so it stays at Category.None.
		type = Type.ArmorMan;
		kind = Kind.Unit;
	}
	
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

    public override Effect.Type GetAttackEffect()
    {
        return Effect.Type.ArmorManAttack;
    }

    protected override void AttachChildComponents()
	{
        // Only the ability is added, so this unit gets no skill or skill range components.
        gameObject.AddComponent <AbilityArmorMan>();
	}
	
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierArmorMan_GetNameTextType;
    }
    
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierArmorMan_GetExplanationTextType;
    }
}
