/*
 * Describes the Magnet unit, a Kind.Unit in Category.Move whose slot Normal01 uses
 * Weapon.Type.Warrior. The text getters return the TextType keys for its name and explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMagnet : Identifier
{
    public IdentifierMagnet()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.Magnet;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Move;
    }

    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }

    /// <summary>
    /// Attaches AbilityMagnet, SkillMagnet and SkillAction, the RangeSkillMagnet targeting range
    /// and the shared RangeSkillExplosion area.
    /// </summary>
    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMagnet>();

        gameObject.AddComponent<SkillMagnet>();

        gameObject.AddComponent<SkillAction>();

        gameObject.AddComponent<RangeSkillMagnet>();

        gameObject.AddComponent<RangeSkillExplosion>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMagnet_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMagnet_GetExplanationTextType;
    }
}
