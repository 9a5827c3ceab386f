/// <summary>
/// Configures the Jumper unit in the move category with one Warrior weapon on Normal01. Its skill
/// chain combines the Jumper ability and skill, the common SkillAction, the RangeSkillShadowNinja
/// range component and the generic RangeSkillExplosion. Name and explanation come from the Jumper
/// text keys.
/// </summary>
public class IdentifierJumper : Identifier
{
    protected override void SetType()
    {
        type = Type.Jumper;
        kind = Kind.Unit;
        category = Category.Move;
    }

    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityJumper>();
        gameObject.AddComponent<SkillJumper>();
        gameObject.AddComponent<SkillAction>();
        gameObject.AddComponent<RangeSkillShadowNinja>();
        gameObject.AddComponent<RangeSkillExplosion>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierJumper_GetNameTextType;
    }

    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierJumper_GetExplanationTextType;
    }
}
