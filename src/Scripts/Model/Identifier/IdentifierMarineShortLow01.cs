/*
 * Describes the MarineShortLow01 unit. SetType marks it as Kind.Unit in Category.Attack, and
 * SetWeaponType binds weapon slot Normal01 to Weapon.Type.Warrior. AttachChildComponents adds
 * AbilityMarineShortLow01 to the same GameObject, and the two text getters return the TextType
 * keys for its name and explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarineShortLow01 : Identifier
{
    public IdentifierMarineShortLow01()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarineShortLow01;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Attack;
    }
    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMarineShortLow01>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMarineShortLow01_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMarineShortLow01_GetExplanationTextType;
    }
}
