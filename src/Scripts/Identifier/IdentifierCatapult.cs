/*
 * Identifies the catapult as an attack unit whose damage comes from its skill rather than a normal
 * attack.
 */
using UnityEngine;

public class IdentifierCatapult : Identifier 
{
	protected override void SetType()
	{
		type = Type.Catapult;
		kind = Kind.Unit;
		category = Category.Attack;
	}
	
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.Catapult);
		// The explosion slot uses the GermanyManSkillExplosion weapon type.
		weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.GermanyManSkillExplosion);
	}

    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierCatapult_GetExplanationTextType;
    }

    /// <summary>
    /// Builds its own unit set that can move but cannot attack normally. MoveAction, ConductMove
    /// and RangeMove are present, but AttackAction, ConductAttack and the attack range finders are
    /// left out.
    /// </summary>
    protected override void AttachComponents()
    {
        gameObject.AddComponent<AnimatorUnit>();

        gameObject.AddComponent <ActionManager>();
        gameObject.AddComponent <MoveAction>();
        gameObject.AddComponent <DamageAction>();
        gameObject.AddComponent <DieAction>();
        gameObject.AddComponent<RotateAction>();
        
        gameObject.AddComponent <AimerUnit>();
        gameObject.AddComponent <ConductMove>();
        gameObject.AddComponent <ConductSkill>();
        gameObject.AddComponent <ConductSummon>();        
        
        gameObject.AddComponent<RangeSummon>();
        gameObject.AddComponent<RangeSummonExplosion>();
        gameObject.AddComponent<RangeMove>();

        gameObject.AddComponent<AbilityCatapult>();

        gameObject.AddComponent<SkillCatapult>();
        gameObject.AddComponent<SkillAction>();
        // The skill aims with the grenade range finder and a catapult-specific explosion range,
        // while PositionCorrector and the sound child are kept as in the base set.
        gameObject.AddComponent<RangeSkillGrenade>();
        gameObject.AddComponent<RangeSkillExplosionCataPult>();

        gameObject.AddComponent <PositionCorrector>();
        MonoSingleton<UtilManager>.Instance.AddChildComponent<AnimationEventSound>("Object", transform);
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierCatapult_GetNameTextType;
    }
}
