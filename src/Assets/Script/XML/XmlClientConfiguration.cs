/// <summary>
/// Client settings; both sound volumes default to 1 and push to true.
/// </summary>
public class XmlClientConfiguration
{
    public int language;
    public float backGroundSoundValue = 1f;
    public float effectSoundValue = 1f;
    public bool pushValue = true;
}
