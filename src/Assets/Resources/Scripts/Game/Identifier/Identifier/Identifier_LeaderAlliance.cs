/// <summary>
/// Extends IdentifierLeaderManBeginner and inherits its weapon table and token flag, but lists a
/// reduced component set. It has no MoveAction, LeaderAnimationSetter or FaceTextureAnimator, and
/// AbilityLeaderAlliance takes the place of the beginner ability.
/// </summary>
public class IdentifierLeaderAlliance : IdentifierLeaderManBeginner
{
    protected override void SetType()
    {
        type = Type.LeaderAlliance;
        kind = Kind.Unit;
    }

    protected override void AttachComponents()
    {
        gameObject.AddComponent<AnimatorUnit>();
        gameObject.AddComponent<ActionManager>();
        gameObject.AddComponent<AttackAction>();
        gameObject.AddComponent<DamageAction>();
        gameObject.AddComponent<DieAction>();
        gameObject.AddComponent<AbilityLeaderAlliance>();
        gameObject.AddComponent<DeathLeader>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierLeaderAlliance_GetNameTextType;
    }
}
