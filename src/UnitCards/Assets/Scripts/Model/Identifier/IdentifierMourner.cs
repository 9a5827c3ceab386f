/*
 * Describes the Mourner unit, a Kind.Unit in Category.Buff whose slot Normal01 uses
 * Weapon.Type.Warrior. GetAttackEffect is overridden to return Effect.Type.HopperAttack. The text
 * getters return the TextType keys for its name and explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMourner : Identifier
{
    public IdentifierMourner()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.Mourner;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Buff;
    }
    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }

    public override Effect.Type GetAttackEffect()
    {
        return Effect.Type.HopperAttack;
    }

    /// <summary>
    /// Only AbilityMourner and SkillMourner are added; no SkillAction or range components are
    /// attached for this unit.
    /// </summary>
    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMourner>();

        gameObject.AddComponent<SkillMourner>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMourner_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMourner_GetExplanationTextType;
    }
}
