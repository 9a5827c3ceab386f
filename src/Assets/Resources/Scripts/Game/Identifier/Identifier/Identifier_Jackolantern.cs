/// <summary>
/// Configures the Jackolantern unit, which sets no category, with one Warrior weapon on Normal01.
/// Its skill uses the Jackolantern ability, skill and range-skill components together with the
/// common SkillAction and the generic RangeSkillExplosion. Name and explanation come from the
/// Jackolantern text keys.
/// </summary>
public class IdentifierJackolantern : Identifier
{
    protected override void SetType()
    {
        type = Type.Jackolantern;
        kind = Kind.Unit;
    }

    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityJackolantern>();
        gameObject.AddComponent<SkillJackolantern>();
        gameObject.AddComponent<SkillAction>();
        gameObject.AddComponent<RangeSkillJackolantern>();
        gameObject.AddComponent<RangeSkillExplosion>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierJackolantern_GetNameTextType;
    }

    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierJackolantern_GetExplanationTextType;
    }
}
