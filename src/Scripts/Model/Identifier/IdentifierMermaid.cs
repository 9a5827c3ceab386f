/*
 * Describes the Mermaid unit, a Kind.Unit in Category.Attack with two weapon slots.
 * AttachChildComponents attaches its ability, skill, SkillAction and two range components, and the
 * text getters return the TextType keys for its name and explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMermaid : Identifier
{
    public IdentifierMermaid()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.Mermaid;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Attack;
    }
    protected override void SetWeaponType()
    {
        // Normal01 uses the Warrior weapon type for plain attacks, while Skill01 maps to the
        // separate MermaidSkill weapon type.
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
        weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.MermaidSkill);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMermaid>();

        gameObject.AddComponent<SkillMermaid>();

        gameObject.AddComponent<SkillAction>();

        // The skill range comes from RangeSkillGrenade, and the explosion area from the
        // Mermaid-specific RangeSkillExplosionMermaid rather than the plain RangeSkillExplosion.
        gameObject.AddComponent<RangeSkillGrenade>();

        gameObject.AddComponent<RangeSkillExplosionMermaid>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMermaid_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMermaid_GetExplanationTextType;
    }
}
