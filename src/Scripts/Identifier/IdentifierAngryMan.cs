/*
 * Identifies the angry man as an attack unit with a normal weapon and a skill weapon of its own.
 */
using UnityEngine;

public class IdentifierAngryMan : Identifier 
{
	protected override void SetType()
	{
		type = Type.AngryMan;
		kind = Kind.Unit;
		category = Category.Attack;
	}
	
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.AngryMan);
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.AngryManSkill);
	}

    protected override void AttachChildComponents()
	{
		// These are added after the base unit set: the ability, the skill and its action, then the
		// generic skill range and the explosion range.
		gameObject.AddComponent<AbilityAngryMan>();
        
		gameObject.AddComponent<SkillAngryMan>();
		gameObject.AddComponent<SkillAction>();
		gameObject.AddComponent<RangeSkill>();
		gameObject.AddComponent<RangeSkillExplosion>();
	}
	
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierAngryMan_GetNameTextType;
    }
    
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierAngryMan_GetExplanationTextType;
    }
}
