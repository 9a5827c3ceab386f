/// <summary>
/// Extends IdentifierLeaderManBeginner and inherits its weapon table and token flag, but attaches a
/// reduced component set. It has no MoveAction, LeaderAnimationSetter or FaceTextureAnimator, and
/// AbilityLeaderWalterAdjutant replaces the beginner ability.
/// </summary>
public class IdentifierLeaderWalterAdjutant : IdentifierLeaderManBeginner
{
    protected override void SetType()
    {
        type = Type.LeaderWalterAdjutant;
        kind = Kind.Unit;
    }

    protected override void AttachComponents()
    {
        gameObject.AddComponent<AnimatorUnit>();
        gameObject.AddComponent<ActionManager>();
        gameObject.AddComponent<AttackAction>();
        gameObject.AddComponent<DamageAction>();
        gameObject.AddComponent<DieAction>();
        gameObject.AddComponent<AbilityLeaderWalterAdjutant>();
        gameObject.AddComponent<DeathLeader>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierLeaderWalterAdjutant_GetNameTextType;
    }
}
