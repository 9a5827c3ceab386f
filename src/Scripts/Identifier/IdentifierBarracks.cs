/*
 * Identifies the barracks as a summon unit built from a custom, stationary component set.
 */
using UnityEngine;

public class IdentifierBarracks : Identifier 
{
	protected override void SetType()
	{
		type = Type.Barracks;
		kind = Kind.Unit;
		category = Category.Summon;
	}
	
	protected override void SetWeaponType()
	{
		// Only the skill explosion slot is registered. Every other slot reads back as
		// Weapon.Type.None.
		weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.IgnoreBuffNotDamageText);
	}

	/// <summary>
	/// There is no move, attack or rotate action here, and no AnimationEventSound. The summon
	/// placement uses the MissileBase range finders, and the skill uses RangeSkillBarracks.
	/// </summary>
	protected override void AttachComponents()
	{
		gameObject.AddComponent<AnimatorUnit>();

		gameObject.AddComponent <ActionManager>();
        gameObject.AddComponent <DamageAction>();
		gameObject.AddComponent <DieAction>();
        
		gameObject.AddComponent<AimerUnit>();
        gameObject.AddComponent <ConductSkill>();
        gameObject.AddComponent <ConductSummon>();
        
		gameObject.AddComponent<AbilityBarracks>();
        
		gameObject.AddComponent<SkillBarracks>();
		gameObject.AddComponent<SkillAction>();
		gameObject.AddComponent<RangeSkillBarracks>();
        gameObject.AddComponent<RangeSkillExplosion>();
		gameObject.AddComponent<RangeSummonMissileBase>();
        gameObject.AddComponent<RangeSummonExplosionMissileBase>();

        gameObject.AddComponent <PositionCorrector>();
	}
    
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierBarracks_GetNameTextType;
    }
    
    protected override TextType GetExplanationTextType()
    {
        // This is the only lookup in these files whose TextType member is spelled
        // IdentifierBarrack rather than IdentifierBarracks.
        return TextType.IdentifierBarrack_GetExplanationTextType;
    }
}
