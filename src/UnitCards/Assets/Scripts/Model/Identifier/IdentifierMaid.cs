/*
 * Describes the Maid unit, a Kind.Unit in Category.Buff whose slot Normal01 uses
 * Weapon.Type.Warrior. The text getters return the TextType keys for its name and explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMaid : Identifier
{
    public IdentifierMaid()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.Maid;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Buff;
    }

    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }

    /// <summary>
    /// Attaches AbilityMaid, SkillMaid and SkillAction, the RangeSkillMaid targeting range and the
    /// shared RangeSkillExplosion area.
    /// </summary>
    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMaid>();

        gameObject.AddComponent<SkillMaid>();

        gameObject.AddComponent<SkillAction>();

        gameObject.AddComponent<RangeSkillMaid>();

        gameObject.AddComponent<RangeSkillExplosion>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMaid_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMaid_GetExplanationTextType;
    }
}
