/*
 * Describes the MarineLongTop01 unit. SetType marks it as Kind.Unit in Category.Attack, and
 * SetWeaponType binds weapon slot Normal01 to Weapon.Type.AngryMan. AttachChildComponents adds
 * AbilityMarineLongTop01 to the same GameObject, and the two text getters return the TextType keys
 * for its name and explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarineLongTop01 : Identifier
{
    public IdentifierMarineLongTop01()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarineLongTop01;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Attack;
    }
    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.AngryMan);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMarineLongTop01>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMarineLongTop01_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMarineLongTop01_GetExplanationTextType;
    }
}
