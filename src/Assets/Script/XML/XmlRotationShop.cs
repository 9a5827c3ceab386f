/// <summary>
/// Single show flag read from XML; it is false when the element is absent.
/// </summary>
public class XmlRotationShop
{
    public bool show;
}
