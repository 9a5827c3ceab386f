/*
 * Identifies the chef as a buff unit carrying its own Buff.Type, with a Warrior normal weapon.
 */
using UnityEngine;

public class IdentifierChef : Identifier 
{
	protected override void SetType()
	{
		type = Type.Chef;
		kind = Kind.Unit;
		category = Category.Buff;
        buffType = Buff.Type.Chef;
	}
	
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

    protected override void AttachChildComponents()
	{
        // These are added after the base unit set. The skill targets through the chef-specific
        // range finder and the generic explosion range.
        gameObject.AddComponent <AbilityChef>();
        
		gameObject.AddComponent<SkillChef>();
		gameObject.AddComponent<SkillAction>();
		gameObject.AddComponent<RangeSkillChef>();
		gameObject.AddComponent<RangeSkillExplosion>();
	}
	
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierChef_GetNameTextType;
    }
    
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierChef_GetExplanationTextType;
    }
}
