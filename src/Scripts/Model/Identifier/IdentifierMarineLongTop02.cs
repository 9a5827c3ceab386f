/*
 * Describes the MarineLongTop02 unit. SetType marks it as Kind.Unit in Category.Attack, and
 * AttachChildComponents adds AbilityMarineLongTop02 to the same GameObject. The two text getters
 * return the TextType keys for its name and explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarineLongTop02 : Identifier
{
    public IdentifierMarineLongTop02()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarineLongTop02;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Attack;
    }
    protected override void SetWeaponType()
    {
        // Four slots, Normal01 through Normal04, all map to Weapon.Type.TurretCaptain, so each
        // slot uses the same weapon type.
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.TurretCaptain);
        weaponTypes.Add(Weapon.Kind.Normal02, Weapon.Type.TurretCaptain);
        weaponTypes.Add(Weapon.Kind.Normal03, Weapon.Type.TurretCaptain);
        weaponTypes.Add(Weapon.Kind.Normal04, Weapon.Type.TurretCaptain);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMarineLongTop02>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMarineLongTop02_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMarineLongTop02_GetExplanationTextType;
    }
}
