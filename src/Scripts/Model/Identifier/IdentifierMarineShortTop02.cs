/*
 * Describes the MarineShortTop02 unit. SetType marks it as Kind.Unit in Category.Attack, and
 * SetWeaponType binds weapon slot Normal01 to Weapon.Type.Warrior. AttachChildComponents adds
 * AbilityMarineShortTop02, and the two text getters return its name and explanation TextType keys.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarineShortTop02 : Identifier
{
    public IdentifierMarineShortTop02()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarineShortTop02;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Attack;
    }
    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }
    /// <summary>
    /// The attack effect is overridden here to Effect.Type.Warrior instead of whatever the base
    /// Identifier returns.
    /// </summary>
    public override Effect.Type GetAttackEffect()
    {
        return Effect.Type.Warrior;
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMarineShortTop02>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMarineShortTop02_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMarineShortTop02_GetExplanationTextType;
    }
}
