/// <summary>
/// Configures the LandmineRobot unit in the install category. Unlike most units here, Normal01 maps
/// to its own LandmineRobot weapon rather than Warrior, and Skill01 maps to Grenade. The skill is
/// built from the LandmineRobot ability, skill and range-skill components plus the common
/// SkillAction and the generic RangeSkillExplosion. Name and explanation come from the
/// LandmineRobot text keys.
/// </summary>
public class IdentifierLandmineRobot : Identifier
{
    protected override void SetType()
    {
        type = Type.LandmineRobot;
        kind = Kind.Unit;
        category = Category.Install;
    }

    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.LandmineRobot);
        weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.Grenade);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityLandmineRobot>();
        gameObject.AddComponent<SkillLandmineRobot>();
        gameObject.AddComponent<SkillAction>();
        gameObject.AddComponent<RangeSkillLandmineRobot>();
        gameObject.AddComponent<RangeSkillExplosion>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierLandmineRobot_GetNameTextType;
    }

    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierLandmineRobot_GetExplanationTextType;
    }
}
