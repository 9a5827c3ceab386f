/*
 * Identifies the arrow card as attack magic with one skill weapon slot.
 */
using UnityEngine;

public class IdentifierArrow : Identifier 
{
	protected override void SetType()
	{
		type = Type.Arrow;
		kind = Kind.Magic;
		category = Category.Attack;
	}
	
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.Arrow);
	}

	protected override void AttachChildComponents()
	{
        // These are added after the base magic set (AimerMagic and ConductMagic). MagicArrow finds
        // its targets with the magic range and explosion range finders.
        gameObject.AddComponent <AbilityArrow>();
        
		gameObject.AddComponent<MagicArrow>();
		gameObject.AddComponent<RangeMagic>();
		gameObject.AddComponent<RangeMagicExplosion>();
	}
	
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierArrow_GetNameTextType;
    }
    
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierArrow_GetExplanationTextType;
    }
}
