/*
 * Describes the MarineShortLow03 unit. SetType marks it as Kind.Unit in Category.Attack, and
 * SetWeaponType binds weapon slot Normal01 to Weapon.Type.Warrior. AttachChildComponents adds
 * AbilityMarineShortLow03 to the same GameObject, and the two text getters return the TextType
 * keys for its name and explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarineShortLow03 : Identifier
{
    public IdentifierMarineShortLow03()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarineShortLow03;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Attack;
    }
    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMarineShortLow03>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMarineShortLow03_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMarineShortLow03_GetExplanationTextType;
    }
}
