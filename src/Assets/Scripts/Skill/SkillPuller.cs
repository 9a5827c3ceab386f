/// <summary>
/// Same firing as SkillPoler; only the skill type and name text differ.
/// </summary>
public class SkillPuller : SkillPoler
{
    public SkillPuller()
    {
    }
    
    protected override void SetType()
    {
        type = Type.Puller;
    }
    
    public override TextType GetNameTexType()
    {
        return TextType.SkillPuller_GetNameTexType;
    }
}
