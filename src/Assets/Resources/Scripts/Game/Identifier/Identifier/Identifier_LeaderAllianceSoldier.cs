/// <summary>
/// Extends IdentifierLeaderManBeginner and inherits its weapon table and token flag, but attaches a
/// reduced component set. It has no MoveAction, LeaderAnimationSetter or FaceTextureAnimator, and
/// AbilityLeaderAllianceSoldier replaces the beginner ability.
/// </summary>
public class IdentifierLeaderAllianceSoldier : IdentifierLeaderManBeginner
{
    protected override void SetType()
    {
        type = Type.LeaderAllianceSoldier;
        kind = Kind.Unit;
    }

    protected override void AttachComponents()
    {
        gameObject.AddComponent<AnimatorUnit>();
        gameObject.AddComponent<ActionManager>();
        gameObject.AddComponent<AttackAction>();
        gameObject.AddComponent<DamageAction>();
        gameObject.AddComponent<DieAction>();
        gameObject.AddComponent<AbilityLeaderAllianceSoldier>();
        gameObject.AddComponent<DeathLeader>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierLeaderAllianceSoldier_GetNameTextType;
    }
}
