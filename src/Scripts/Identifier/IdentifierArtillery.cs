/*
 * Identifies the artillery piece as an attack unit with its own Buff.Type and a hand-built
 * component set.
 */
using UnityEngine;

public class IdentifierArtillery : Identifier 
{
	protected override void SetType()
	{
		type = Type.Artillery;
		kind = Kind.Unit;
		category = Category.Attack;
        buffType = Buff.Type.Artillery;
	}
	
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.Artillery);
        // The skill's explosion slot uses IgnoreBuffNotDamageText instead of a regular weapon.
        weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.IgnoreBuffNotDamageText);
	}

	/// <summary>
	/// Builds a reduced unit set in place of the base one. It adds no MoveAction or AttackAction,
	/// no ConductMove or ConductAttack, and none of the move or attack range finders. That leaves
	/// damage, death, rotation, skill and summon handling, with artillery-specific skill and
	/// explosion ranges.
	/// </summary>
	protected override void AttachComponents()
	{
		gameObject.AddComponent<AnimatorUnit>();

		gameObject.AddComponent <ActionManager>();
        gameObject.AddComponent <DamageAction>();
		gameObject.AddComponent <DieAction>();
		gameObject.AddComponent<RotateAction>();
        
		gameObject.AddComponent<AimerUnit>();
        gameObject.AddComponent <ConductSkill>();
        gameObject.AddComponent <ConductSummon>();
        
		gameObject.AddComponent<AbilityArtillery>();
        
		gameObject.AddComponent<SkillArtillery>();
		gameObject.AddComponent<SkillAction>();
		gameObject.AddComponent<RangeSummon>();
        gameObject.AddComponent<RangeSummonExplosion>();
		gameObject.AddComponent<RangeSkillArtillery>();
        gameObject.AddComponent<RangeSkillExplosionArtillery>();

        gameObject.AddComponent <PositionCorrector>();
        MonoSingleton<UtilManager>.Instance.AddChildComponent <AnimationEventSound>("Object", transform);
	}
	
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierArtillery_GetNameTextType;
    }
    
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierArtillery_GetExplanationTextType;
    }
}
