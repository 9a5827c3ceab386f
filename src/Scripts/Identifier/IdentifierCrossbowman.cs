/*
 * Identifies the crossbowman as an attack unit. It registers the same Archer and ArcherSkill
 * weapon types as the archer, but its ability and skill are its own.
 */
using UnityEngine;

public class IdentifierCrossbowman : Identifier 
{
	protected override void SetType()
	{
		type = Type.Crossbowman;
		kind = Kind.Unit;
		category = Category.Attack;
	}
	
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Archer);
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.ArcherSkill);
	}
    
    protected override void AttachChildComponents()
	{
        // These are added after the base unit set and pair the skill with the generic skill and
        // explosion ranges.
        gameObject.AddComponent <AbilityCrossbowman>();
        
		gameObject.AddComponent<SkillCrossbowman>();
		gameObject.AddComponent<SkillAction>();
		gameObject.AddComponent<RangeSkill>();
		gameObject.AddComponent<RangeSkillExplosion>();
	}
	
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierCrossbowman_GetNameTextType;
    }
    
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierCrossbowman_GetExplanationTextType;
    }
}
