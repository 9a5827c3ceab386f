/// <summary>
/// Configures the HumptyDumpty summon unit with a single Warrior weapon on Normal01. Its skill
/// chain adds the HumptyDumpty ability, skill and range-skill components, together with the common
/// SkillAction and the generic RangeSkillExplosion. Name and explanation text come from the
/// HumptyDumpty text keys.
/// </summary>
public class IdentifierHumptyDumpty : Identifier
{
    protected override void SetType()
    {
        type = Type.HumptyDumpty;
        kind = Kind.Unit;
        category = Category.Summon;
    }

    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityHumptyDumpty>();
        gameObject.AddComponent<SkillHumptyDumpty>();
        gameObject.AddComponent<SkillAction>();
        gameObject.AddComponent<RangeSkillHumptyDumpty>();
        gameObject.AddComponent<RangeSkillExplosion>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierHumptyDumpty_GetNameTextType;
    }

    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierHumptyDumpty_GetExplanationTextType;
    }
}
