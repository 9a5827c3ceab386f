/*
 * Identifies the changer as a summon unit with a Warrior normal weapon and a skill that uses its
 * own range finder.
 */
using UnityEngine;

public class IdentifierChanger : Identifier 
{
	protected override void SetType()
	{
		type = Type.Changer;
		kind = Kind.Unit;
		category = Category.Summon;
	}
	
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

    protected override void AttachChildComponents()
	{
        // These are added after the base unit set.
        gameObject.AddComponent <AbilityChanger>();
        
		gameObject.AddComponent<SkillChanger>();
		gameObject.AddComponent<SkillAction>();
		// Targets are chosen by the changer-specific range finder, paired with the generic
		// explosion range.
		gameObject.AddComponent<RangeSkillChanger>();
		gameObject.AddComponent<RangeSkillExplosion>();
	}
	
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierChanger_GetNameTextType;
    }
    
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierChanger_GetExplanationTextType;
    }
}
