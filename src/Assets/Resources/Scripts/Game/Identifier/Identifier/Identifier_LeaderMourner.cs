/// <summary>
/// Extends IdentifierLeaderManBeginner and inherits its weapons and token flag, but attaches fewer
/// components. It has no MoveAction, LeaderAnimationSetter or FaceTextureAnimator, and
/// AbilityLeaderMourner replaces the beginner ability.
/// </summary>
public class IdentifierLeaderMourner : IdentifierLeaderManBeginner
{
    protected override void SetType()
    {
        type = Type.LeaderMourner;
        kind = Kind.Unit;
    }

    protected override void AttachComponents()
    {
        gameObject.AddComponent<AnimatorUnit>();
        gameObject.AddComponent<ActionManager>();
        gameObject.AddComponent<AttackAction>();
        gameObject.AddComponent<DamageAction>();
        gameObject.AddComponent<DieAction>();
        gameObject.AddComponent<AbilityLeaderMourner>();
        gameObject.AddComponent<DeathLeader>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierLeaderMourner_GetNameTextType;
    }
}
