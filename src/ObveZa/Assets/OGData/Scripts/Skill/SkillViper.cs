/// <summary>
/// Passive skill that only marks itself passive on init; it takes no arguments and does nothing
/// when fired, so its type and fixed name text are all it adds.
/// </summary>
public class SkillViper : Skill
{
    ////////////////////////////////////////////////// constructor-destructor

    public SkillViper()
    {
    }
    
    ////////////////////////////////////////////////// public, protected function

    protected override void SetType()
    {
        type = Type.Viper;
    }

    protected override void OnInit()
    {
        SetPassive();
    }

    public override TextType GetNameTexType()
    {
		return TextType.SkillViper_GetNameTexType;
    }

    protected override void SetArguments()
    {
    }

    protected override void OnFire()
    {
    }
}
