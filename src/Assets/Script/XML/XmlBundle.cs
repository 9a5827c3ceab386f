/// <summary>
/// Empty base type that lets XmlLoadManager limit the data classes it loads.
/// </summary>
public class XmlBundle
{

}
