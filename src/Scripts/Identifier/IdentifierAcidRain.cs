/*
 * Identifies the acid rain card as attack magic with one skill weapon slot.
 */
using UnityEngine;

public class IdentifierAcidRain : Identifier 
{
	protected override void SetType()
	{
		type = Type.AcidRain;
		kind = Kind.Magic;
		category = Category.Attack;
	}
	
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.AcidRain);
	}

	/// <summary>
	/// Replaces the base kind branch and uses its own aimer, AimerMagicAcidRain, in place of
	/// AimerMagic. The ability and magic components are added here directly, because
	/// AttachChildComponents is never called.
	/// </summary>
	protected override void AttachComponents()
	{
		gameObject.AddComponent<AimerMagicAcidRain>();
		gameObject.AddComponent<ConductMagic>();
        
		gameObject.AddComponent<AbilityAcidRain>();
		gameObject.AddComponent<MagicAcidRain>();
	}
	
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierAcidRain_GetNameTextType;
    }
    
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierAcidRain_GetExplanationTextType;
    }
}
