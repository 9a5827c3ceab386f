/*
 * Describes the Mole unit, a Kind.Unit in Category.Move whose slot Normal01 uses
 * Weapon.Type.Warrior. GetAttackEffect is overridden to return Effect.Type.MoleAttack. The text
 * getters return the TextType keys for its name and explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMole : Identifier
{
    public IdentifierMole()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.Mole;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Move;
    }
    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }
    public override Effect.Type GetAttackEffect()
    {
        return Effect.Type.MoleAttack;
    }

    /// <summary>
    /// Attaches AbilityMole, SkillMole and SkillAction, plus the Mole-specific RangeSkillMole
    /// targeting range and RangeSkillExplosionMole explosion area.
    /// </summary>
    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMole>();

        gameObject.AddComponent<SkillMole>();

        gameObject.AddComponent<SkillAction>();

        gameObject.AddComponent<RangeSkillMole>();

        gameObject.AddComponent<RangeSkillExplosionMole>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMole_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMole_GetExplanationTextType;
    }
}
