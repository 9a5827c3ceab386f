/// <summary>
/// Configures the MadScientist unit in the summon category, which also carries the MadScientist
/// buff type. Normal01 maps to Warrior. Its skill is built from the MadScientist ability, skill and
/// range-skill components together with the common SkillAction and the generic RangeSkillExplosion.
/// Name and explanation come from the MadScientist text keys.
/// </summary>
public class IdentifierMadScientist : Identifier
{
    protected override void SetType()
    {
        type = Type.MadScientist;
        kind = Kind.Unit;
        category = Category.Summon;
        buffType = Buff.Type.MadScientist;
    }

    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityMadScientist>();
        gameObject.AddComponent<SkillMadScientist>();
        gameObject.AddComponent<SkillAction>();
        gameObject.AddComponent<RangeSkillMadScientist>();
        gameObject.AddComponent<RangeSkillExplosion>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierMadScientist_GetNameTextType;
    }

    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierMadScientist_GetExplanationTextType;
    }
}
