/*
 * Describes the MarineShortTop01 unit. SetType marks it as Kind.Unit in Category.Attack, and
 * SetWeaponType binds weapon slot Normal01 to Weapon.Type.Warrior. AttachChildComponents adds
 * AbilityMarineShortTop01 to the same GameObject, and the two text getters return the TextType
 * keys for its name and explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarineShortTop01 : Identifier
{
    public IdentifierMarineShortTop01()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarineShortTop01;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Attack;
    }
    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMarineShortTop01>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMarineShortTop01_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMarineShortTop01_GetExplanationTextType;
    }
}
