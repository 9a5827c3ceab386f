/*
 * Describes the MissileBase unit, a Kind.Unit in Category.Attack that also sets buffType to
 * Buff.Type.MissileBase. It overrides AttachComponents, not AttachChildComponents, and adds its
 * own full list of components. Both GetDamagedEffect and GetDieEffect return
 * Effect.Type.MissileBaseDamaged. The text getters return the TextType keys for its name and
 * explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMissileBase : Identifier
{
    public IdentifierMissileBase()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MissileBase;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Attack;
        this.buffType = Buff.Type.MissileBase;
    }
    protected override void SetWeaponType()
    {
        // Only skill slots are bound; no Normal01 entry is added for this unit.
        weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.MissileBase);

        // The explosion slot uses Weapon.Type.IgnoreBuffNotDamageText.
        weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.IgnoreBuffNotDamageText);
    }

    protected override void AttachComponents()
    {
        gameObject.AddComponent<AnimatorRobotCar>();

        gameObject.AddComponent<ActionManager>();

        gameObject.AddComponent<MoveAction>();

        gameObject.AddComponent<AttackAction>();

        gameObject.AddComponent<DamageAction>();

        gameObject.AddComponent<DieAction>();

        gameObject.AddComponent<AimerUnit>();

        gameObject.AddComponent<ConductMove>();

        gameObject.AddComponent<ConductAttack>();

        gameObject.AddComponent<ConductSkill>();

        // ConductSummon is paired below with RangeSummonMissileBase and
        // RangeSummonExplosionMissileBase for this unit's summon targeting.
        gameObject.AddComponent<ConductSummon>();

        gameObject.AddComponent<AbilityMissileBase>();

        gameObject.AddComponent<SkillMissileBase>();

        gameObject.AddComponent<RangeSummonMissileBase>();

        gameObject.AddComponent<RangeSummonExplosionMissileBase>();

        gameObject.AddComponent<PositionCorrector>();
    }
    public override Effect.Type GetDamagedEffect()
    {
        return Effect.Type.MissileBaseDamaged;
    }
    public override Effect.Type GetDieEffect()
    {
        return Effect.Type.MissileBaseDamaged;
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMissileBase_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMissileBase_GetExplanationTextType;
    }
}
