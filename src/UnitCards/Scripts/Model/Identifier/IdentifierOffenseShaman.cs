/*
 * Describes the OffenseShaman unit, a Kind.Unit in Category.Summon whose slot Normal01 uses
 * Weapon.Type.Warrior. The text getters return the TextType keys for its name and explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierOffenseShaman : Identifier
{
    public IdentifierOffenseShaman()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.OffenseShaman;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Summon;
    }

    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }

    /// <summary>
    /// Attaches AbilityOffenseShaman, SkillOffenseShaman and SkillAction, the
    /// RangeSkillOffenseShaman targeting range and the shared RangeSkillExplosion area.
    /// </summary>
    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityOffenseShaman>();

        gameObject.AddComponent<SkillOffenseShaman>();

        gameObject.AddComponent<SkillAction>();

        gameObject.AddComponent<RangeSkillOffenseShaman>();

        gameObject.AddComponent<RangeSkillExplosion>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierOffenseShaman_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierOffenseShaman_GetExplanationTextType;
    }
}
