/// <summary>
/// Holds one slang string, which stays empty unless the XML supplies it.
/// </summary>
public class XmlSlang : XmlBundle
{
    public string slang = string.Empty;
}
