/*
 * Describes the Merchant unit, the only one here in Category.Defence. SetWeaponType binds slot
 * Normal01 to Weapon.Type.Merchant. The text getters return the TextType keys for its name and
 * explanation.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMerchant : Identifier
{
    public IdentifierMerchant()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.Merchant;
        this.kind = Identifier.Kind.Unit;
        this.category = Identifier.Category.Defence;
    }

    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Merchant);
    }

    /// <summary>
    /// Adds the skill set as one group: the ability, SkillMerchant, SkillAction, the
    /// RangeSkillMerchant targeting range and the shared RangeSkillExplosion area, all on this
    /// GameObject.
    /// </summary>
    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMerchant>();

        gameObject.AddComponent<SkillMerchant>();

        gameObject.AddComponent<SkillAction>();

        gameObject.AddComponent<RangeSkillMerchant>();

        gameObject.AddComponent<RangeSkillExplosion>();
    }
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMerchant_GetNameTextType;
    }
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMerchant_GetExplanationTextType;
    }
}
