/// <summary>
/// Extends IdentifierLeaderManBeginner with its own type and ability, and inherits the weapons and
/// token flag. Its AttachComponents does not call the base method, so it relists the full leader
/// set, including MoveAction, LeaderAnimationSetter and the FaceTextureAnimator on "Object". Only
/// AbilityLeaderWomanBeginner differs.
/// </summary>
public class IdentifierLeaderWomanBeginner : IdentifierLeaderManBeginner
{
    protected override void SetType()
    {
        type = Type.LeaderWomanBeginner;
        kind = Kind.Unit;
    }

    protected override void AttachComponents()
    {
        gameObject.AddComponent<AnimatorUnit>();
        gameObject.AddComponent<ActionManager>();
        gameObject.AddComponent<MoveAction>();
        gameObject.AddComponent<AttackAction>();
        gameObject.AddComponent<DamageAction>();
        gameObject.AddComponent<DieAction>();
        gameObject.AddComponent<AbilityLeaderWomanBeginner>();
        gameObject.AddComponent<DeathLeader>();
        gameObject.AddComponent<LeaderAnimationSetter>();
        UtilManager.Instance.AddChildComponent<FaceTextureAnimator>("Object", transform);
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierLeaderWomanBeginner_GetNameTextType;
    }
}
