/*
 * Identifies Alice as a buff unit with its own Buff.Type. The base unit set is extended with her
 * ability and skill components.
 */
using UnityEngine;

public class IdentifierAlice : Identifier 
{
	protected override void SetType()
	{
		type = Type.Alice;
		kind = Kind.Unit;
		category = Category.Buff;
        buffType = Buff.Type.Alice;
	}
	
	protected override void SetWeaponType()
	{
		// Four normal slots all use the Warrior weapon, and no skill slot is registered.
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		weaponTypes.Add(Weapon.Kind.Normal02, Weapon.Type.Warrior);
		weaponTypes.Add(Weapon.Kind.Normal03, Weapon.Type.Warrior);
		weaponTypes.Add(Weapon.Kind.Normal04, Weapon.Type.Warrior);
	}

    protected override void AttachChildComponents()
	{
        gameObject.AddComponent <AbilityAlice>();
        
        gameObject.AddComponent<SkillAlice>();
        gameObject.AddComponent<SkillAction>();
        // The skill finds its targets with the grenade-style range finder, paired with the generic
        // explosion range.
        gameObject.AddComponent <RangeSkillGrenade>();
        gameObject.AddComponent<RangeSkillExplosion>();
	}
	
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierAlice_GetNameTextType;
    }
    
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierAlice_GetExplanationTextType;
    }
}
