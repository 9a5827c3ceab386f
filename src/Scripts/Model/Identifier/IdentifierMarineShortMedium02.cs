/*
 * Describes the MarineShortMedium02 unit. SetType marks it as Kind.Unit in Category.Attack, and
 * SetWeaponType binds weapon slot Normal01 to Weapon.Type.Warrior. AttachChildComponents adds
 * AbilityMarineShortMedium02 to the same GameObject, and the two text getters return the TextType
 * keys for its name and explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarineShortMedium02 : Identifier
{
    public IdentifierMarineShortMedium02()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarineShortMedium02;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Attack;
    }
    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMarineShortMedium02>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMarineShortMedium02_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMarineShortMedium02_GetExplanationTextType;
    }
}
