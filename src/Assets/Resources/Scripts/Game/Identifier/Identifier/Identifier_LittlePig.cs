/// <summary>
/// Configures the LittlePig summon unit, tagged with the Pump buff type rather than a buff type
/// named after itself. It carries a Warrior weapon on Normal01. Its skill is built from the
/// LittlePig ability, skill and range-skill components, the common SkillAction and the generic
/// RangeSkillExplosion.
/// </summary>
public class IdentifierLittlePig : Identifier
{
    protected override void SetType()
    {
        type = Type.LittlePig;
        kind = Kind.Unit;
        category = Category.Summon;
        buffType = Buff.Type.Pump;
    }

    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityLittlePig>();
        gameObject.AddComponent<SkillLittlePig>();
        gameObject.AddComponent<SkillAction>();
        gameObject.AddComponent<RangeSkillLittlePig>();
        gameObject.AddComponent<RangeSkillExplosion>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierLittlePig_GetNameTextType;
    }

    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierLittlePig_GetExplanationTextType;
    }
}
