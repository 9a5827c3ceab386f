/*
 * Identifies the biker as a move unit with its own Buff.Type and separate skill and explosion
 * weapons.
 */
using UnityEngine;

public class IdentifierBiker : Identifier 
{
	protected override void SetType()
	{
		type = Type.Biker;
		kind = Kind.Unit;
		category = Category.Move;
        buffType = Buff.Type.Biker;
	}
	
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.BikerSkill);
		weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.BikerSkillExplosion);
	}
	
	protected override void AttachChildComponents()
	{
		gameObject.AddComponent <AbilityBiker>();
		
		gameObject.AddComponent<SkillBiker>();
		gameObject.AddComponent<SkillAction>();
		// The skill reuses the Poler range finder to pick its targets.
		gameObject.AddComponent<RangeSkillPoler>();
		gameObject.AddComponent<RangeSkillExplosion>();
	}
	
	protected override TextType GetNameTextType()
    {
		return TextType.IdentifierBiker_GetNameTextType;
	}
	
	protected override TextType GetExplanationTextType()
    {
		return TextType.IdentifierBiker_GetExplanationTextType;
	}
}
