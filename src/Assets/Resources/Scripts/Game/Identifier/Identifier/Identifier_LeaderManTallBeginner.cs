/// <summary>
/// Extends IdentifierLeaderManBeginner with its own type and ability, and inherits the weapons and
/// token flag. Its AttachComponents does not call the base method, so it repeats the base list in
/// full. That list includes MoveAction, LeaderAnimationSetter and the FaceTextureAnimator on
/// "Object", with only AbilityLeaderManTallBeginner swapped in.
/// </summary>
public class IdentifierLeaderManTallBeginner : IdentifierLeaderManBeginner
{
    protected override void SetType()
    {
        type = Type.LeaderManTallBeginner;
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
        gameObject.AddComponent<AbilityLeaderManTallBeginner>();
        gameObject.AddComponent<DeathLeader>();
        gameObject.AddComponent<LeaderAnimationSetter>();
        UtilManager.Instance.AddChildComponent<FaceTextureAnimator>("Object", transform);
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierLeaderManTallBeginner_GetNameTextType;
    }
}
