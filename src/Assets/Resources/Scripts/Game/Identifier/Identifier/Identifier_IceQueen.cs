/// <summary>
/// Configures the IceQueen unit in the buff category and tags it with the IceQueen buff type. It
/// carries one Warrior weapon on Normal01. Its skill is built from the IceQueen ability and skill,
/// the common SkillAction, a RangeSkillGrenade component and the IceQueen-specific
/// RangeSkillExplosionIceQueen. Name and explanation come from the IceQueen text keys.
/// </summary>
public class IdentifierIceQueen : Identifier
{
    protected override void SetType()
    {
        type = Type.IceQueen;
        kind = Kind.Unit;
        category = Category.Buff;
        buffType = Buff.Type.IceQueen;
    }

    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityIceQueen>();
        gameObject.AddComponent<SkillIceQueen>();
        gameObject.AddComponent<SkillAction>();
        gameObject.AddComponent<RangeSkillGrenade>();
        gameObject.AddComponent<RangeSkillExplosionIceQueen>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierIceQueen_GetNameTextType;
    }

    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierIceQueen_GetExplanationTextType;
    }
}
