/*
 * Describes the Necromancer unit, a Kind.Unit in Category.Install. The text getters return the
 * TextType keys for its name and explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierNecromancer : Identifier
{
    public IdentifierNecromancer()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.Necromancer;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Install;
    }

    protected override void SetWeaponType()
    {
        // Slot Normal01 is bound to Weapon.Type.Shover.
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Shover);
    }

    /// <summary>
    /// Attaches AbilityNecromancer, then SkillShover with SkillAction, the RangeSkillLandmineRobot
    /// targeting range and the shared RangeSkillExplosion area.
    /// </summary>
    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityNecromancer>();

        gameObject.AddComponent<SkillShover>();

        gameObject.AddComponent<SkillAction>();

        gameObject.AddComponent<RangeSkillLandmineRobot>();

        gameObject.AddComponent<RangeSkillExplosion>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierNecromancer_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierNecromancer_GetExplanationTextType;
    }
}
