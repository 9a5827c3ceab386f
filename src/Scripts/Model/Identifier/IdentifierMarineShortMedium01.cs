/*
 * Describes the MarineShortMedium01 unit. SetType marks it as Kind.Unit in Category.Attack, and
 * SetWeaponType binds weapon slot Normal01 to Weapon.Type.Warrior. AttachChildComponents adds
 * AbilityMarineShortMedium01, and the two text getters return its name and explanation TextType
 * keys.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarineShortMedium01 : Identifier
{
    public IdentifierMarineShortMedium01()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarineShortMedium01;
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
        gameObject.AddComponent<AbilityMarineShortMedium01>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMarineShortMedium01_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMarineShortMedium01_GetExplanationTextType;
    }
}
