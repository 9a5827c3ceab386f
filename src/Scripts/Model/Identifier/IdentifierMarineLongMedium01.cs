/*
 * Describes the MarineLongMedium01 unit. SetType marks it as Kind.Unit in Category.Attack, and
 * SetWeaponType binds weapon slot Normal01 to Weapon.Type.TurretCaptain. AttachChildComponents
 * adds AbilityMarineLongMedium01 to the same GameObject, and the two text getters return the
 * TextType keys for its name and explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarineLongMedium01 : Identifier
{
    public IdentifierMarineLongMedium01()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarineLongMedium01;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Attack;
    }
    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.TurretCaptain);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMarineLongMedium01>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMarineLongMedium01_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMarineLongMedium01_GetExplanationTextType;
    }
}
