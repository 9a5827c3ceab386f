/// <summary>
/// Firing applies a BuffPinocchio from this unit to its own GameObject and ends in the same call,
/// with no arguments or init lookups.
/// </summary>
public class SkillPinocchio : Skill
{
    public SkillPinocchio()
    {
    }
    
    protected override void SetType()
    {
        type = Type.Pinocchio;
    }

    protected override void OnInit()
    {
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillPinocchio_GetNameTexType;
    }

    protected override void SetArguments()
    {
    }

    protected override void OnFire()
    {
        buffManager.Add<BuffPinocchio>(identifier, gameObject);

        state = State.End;
    }
}
