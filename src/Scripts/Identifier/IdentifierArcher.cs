/*
 * Identifies the archer as an attack unit with its own normal and skill weapons.
 */
using UnityEngine;

public class IdentifierArcher : Identifier 
{
	protected override void SetType()
	{
		type = Type.Archer;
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
        // Runs after the base unit set, adding the ability, the skill, the skill action and the
        // generic skill and explosion ranges.
        gameObject.AddComponent <AbilityArcher>();
        
		gameObject.AddComponent<SkillArcher>();
		gameObject.AddComponent<SkillAction>();
		gameObject.AddComponent<RangeSkill>();
		gameObject.AddComponent<RangeSkillExplosion>();
	}
	
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierArcher_GetNameTextType;
    }
    
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierArcher_GetExplanationTextType;
    }
}
