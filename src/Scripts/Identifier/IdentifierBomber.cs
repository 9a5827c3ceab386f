/*
 * Identifies the bomber card as attack magic with one skill weapon slot.
 */
using UnityEngine;

public class IdentifierBomber : Identifier 
{
	protected override void SetType()
	{
		type = Type.Bomber;
		kind = Kind.Magic;
		category = Category.Attack;
	}
	
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.Bomber);
	}

	/// <summary>
	/// Replaces the base magic branch with AimerMagicBomber. The ability and magic components are
	/// attached here directly, because AttachChildComponents is never called.
	/// </summary>
	protected override void AttachComponents()
	{
		gameObject.AddComponent<AimerMagicBomber>();
		gameObject.AddComponent<ConductMagic>();

		gameObject.AddComponent<AbilityBomber>();
		gameObject.AddComponent<MagicBomber>();
	}
    
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierBomber_GetNameTextType;
    }
    
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierBomber_GetExplanationTextType;
    }
}
