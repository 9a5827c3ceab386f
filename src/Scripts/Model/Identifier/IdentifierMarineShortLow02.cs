/*
 * Describes the MarineShortLow02 unit. SetType marks it as Kind.Unit in Category.Attack, and
 * AttachChildComponents adds AbilityMarineShortLow02 to the same GameObject. The two text getters
 * return the TextType keys for its name and explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarineShortLow02 : Identifier
{
    public IdentifierMarineShortLow02()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarineShortLow02;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Attack;
    }
    protected override void SetWeaponType()
    {
        // Two slots, Normal01 and Normal02, both map to Weapon.Type.Warrior.
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
        weaponTypes.Add(Weapon.Kind.Normal02, Weapon.Type.Warrior);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMarineShortLow02>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMarineShortLow02_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMarineShortLow02_GetExplanationTextType;
    }
}
