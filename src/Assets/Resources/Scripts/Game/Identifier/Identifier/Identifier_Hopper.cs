/// <summary>
/// Configures the Hopper unit in the attack category. Normal01 uses the Warrior weapon, and the
/// four SkillExplosion kinds, 01 through 04, all map to TrapperSkill, one entry for each explosion
/// slot. Its child components pair the Hopper ability and skill with the common SkillAction, a
/// plain RangeSkill and the Hopper-specific RangeSkillExplosionHopper. Attacks use the HopperAttack
/// effect, and the name and explanation come from Hopper text keys.
/// </summary>
public class IdentifierHopper : Identifier
{
    protected override void SetType()
    {
        type = Type.Hopper;
        kind = Kind.Unit;
        category = Category.Attack;
    }

    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
        weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.TrapperSkill);
        weaponTypes.Add(Weapon.Kind.SkillExplosion02, Weapon.Type.TrapperSkill);
        weaponTypes.Add(Weapon.Kind.SkillExplosion03, Weapon.Type.TrapperSkill);
        weaponTypes.Add(Weapon.Kind.SkillExplosion04, Weapon.Type.TrapperSkill);
    }

    public override Effect.Type GetAttackEffect()
    {
        return Effect.Type.HopperAttack;
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityHopper>();
        gameObject.AddComponent<SkillHopper>();
        gameObject.AddComponent<SkillAction>();
        gameObject.AddComponent<RangeSkill>();
        gameObject.AddComponent<RangeSkillExplosionHopper>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierHopper_GetNameTextType;
    }

    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierHopper_GetExplanationTextType;
    }
}
