/// <summary>
/// Derives directly from Identifier yet mirrors IdentifierLeaderManBeginner. It declares the same
/// Repay, IgnoreBuffDamageText and IgnoreBuffNotDamageText weapon table and returns true from
/// IsToken. It attaches the full leader component set with AbilityLeaderWomanTallBeginnerTraining
/// and the FaceTextureAnimator on "Object". Because it does not inherit from the leader base,
/// changes made there do not reach it. Its name text key is the one that LeaderWomanTallBeginner
/// uses.
/// </summary>
public class IdentifierLeaderWomanTallBeginnerTraining : Identifier
{
    protected override void SetType()
    {
        type = Type.LeaderWomanTallBeginnerTraining;
        kind = Kind.Unit;
    }

    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Repay);
        weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.IgnoreBuffDamageText);
        weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.IgnoreBuffNotDamageText);
    }

    protected override void AttachComponents()
    {
        gameObject.AddComponent<AnimatorUnit>();
        gameObject.AddComponent<ActionManager>();
        gameObject.AddComponent<MoveAction>();
        gameObject.AddComponent<AttackAction>();
        gameObject.AddComponent<DamageAction>();
        gameObject.AddComponent<DieAction>();
        gameObject.AddComponent<AbilityLeaderWomanTallBeginnerTraining>();
        gameObject.AddComponent<DeathLeader>();
        gameObject.AddComponent<LeaderAnimationSetter>();
        UtilManager.Instance.AddChildComponent<FaceTextureAnimator>("Object", transform);
    }

    public override bool IsToken()
    {
        return true;
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierLeaderWomanTallBeginner_GetNameTextType;
    }
}
