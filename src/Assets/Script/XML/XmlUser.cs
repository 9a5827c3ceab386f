/// <summary>
/// User settings: a login type, plus termsShow, which defaults to true.
/// </summary>
public class XmlUser
{
    public int loginType;
    public bool termsShow = true;
}
