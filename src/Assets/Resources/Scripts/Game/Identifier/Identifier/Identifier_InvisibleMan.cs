/// <summary>
/// Configures the InvisibleMan unit in the buff category, tagged with the InvisibleMan buff type
/// and a single Warrior weapon on Normal01. Its skill is assembled from the InvisibleMan ability
/// and skill, the common SkillAction, RangeSkillGrenade and the generic RangeSkillExplosion, unlike
/// IceQueen's specialised explosion. Name and explanation come from the InvisibleMan text keys.
/// </summary>
public class IdentifierInvisibleMan : Identifier
{
    protected override void SetType()
    {
        type = Type.InvisibleMan;
        kind = Kind.Unit;
        category = Category.Buff;
        buffType = Buff.Type.InvisibleMan;
    }

    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityInvisibleMan>();
        gameObject.AddComponent<SkillInvisibleMan>();
        gameObject.AddComponent<SkillAction>();
        gameObject.AddComponent<RangeSkillGrenade>();
        gameObject.AddComponent<RangeSkillExplosion>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierInvisibleMan_GetNameTextType;
    }

    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierInvisibleMan_GetExplanationTextType;
    }
}
