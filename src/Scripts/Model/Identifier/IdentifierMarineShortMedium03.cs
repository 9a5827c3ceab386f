/*
 * Describes the MarineShortMedium03 unit. SetType marks it as Kind.Unit in Category.Attack, and
 * AttachChildComponents adds AbilityMarineShortMedium03 to the same GameObject. The two text
 * getters return the TextType keys for its name and explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarineShortMedium03 : Identifier
{
    public IdentifierMarineShortMedium03()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarineShortMedium03;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Attack;
    }
    protected override void SetWeaponType()
    {
        // Two slots, Normal01 and Normal02, both map to Weapon.Type.Warrior, giving this unit a
        // second normal weapon slot.
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
        weaponTypes.Add(Weapon.Kind.Normal02, Weapon.Type.Warrior);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMarineShortMedium03>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMarineShortMedium03_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMarineShortMedium03_GetExplanationTextType;
    }
}
