/// <summary>
/// Configures the Jason summon unit with a Warrior weapon on Normal01. Unlike the range-skill
/// units, it attaches no SkillAction or range components. It adds only AbilityJason, SkillJason and
/// a DeathJason component, and supplies Jason name and explanation text.
/// </summary>
public class IdentifierJason : Identifier
{
    protected override void SetType()
    {
        type = Type.Jason;
        kind = Kind.Unit;
        category = Category.Summon;
    }

    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityJason>();
        gameObject.AddComponent<SkillJason>();
        gameObject.AddComponent<DeathJason>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierJason_GetNameTextType;
    }

    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierJason_GetExplanationTextType;
    }
}
