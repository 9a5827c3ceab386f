/// <summary>
/// Passive skill with no arguments or fire behaviour; OnInit only marks it passive.
/// </summary>
public class SkillPeltast : Skill
{
    public SkillPeltast()
    {
    }
    
    protected override void SetType()
    {
        type = Type.Peltast;
    }

    protected override void OnInit()
    {
        SetPassive();
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillPeltast_GetNameTexType;
    }

    protected override void SetArguments()
    {
    }

    protected override void OnFire()
    {   
    }
}
