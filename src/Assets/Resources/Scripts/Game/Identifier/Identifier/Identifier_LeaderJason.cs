/// <summary>
/// Extends IdentifierLeaderManBeginner and inherits its weapons and token flag, but attaches fewer
/// components. It has no MoveAction, LeaderAnimationSetter or FaceTextureAnimator, and
/// AbilityLeaderJason takes the beginner ability's place.
/// </summary>
public class IdentifierLeaderJason : IdentifierLeaderManBeginner
{
    protected override void SetType()
    {
        type = Type.LeaderJason;
        kind = Kind.Unit;
    }

    protected override void AttachComponents()
    {
        gameObject.AddComponent<AnimatorUnit>();
        gameObject.AddComponent<ActionManager>();
        gameObject.AddComponent<AttackAction>();
        gameObject.AddComponent<DamageAction>();
        gameObject.AddComponent<DieAction>();
        gameObject.AddComponent<AbilityLeaderJason>();
        gameObject.AddComponent<DeathLeader>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierLeaderJason_GetNameTextType;
    }
}
