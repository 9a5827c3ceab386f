/*
 * Describes the MarineLongLow01 unit. SetType marks it as Kind.Unit in Category.Attack, and
 * SetWeaponType binds weapon slot Normal01 to Weapon.Type.TurretCaptain. AttachChildComponents
 * adds AbilityMarineLongLow01 to the same GameObject, and the two text getters return the TextType
 * keys for its name and explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarineLongLow01 : Identifier
{
    public IdentifierMarineLongLow01()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarineLongLow01;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Attack;
    }
    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.TurretCaptain);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMarineLongLow01>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMarineLongLow01_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMarineLongLow01_GetExplanationTextType;
    }
}
