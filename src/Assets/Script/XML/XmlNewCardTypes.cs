using System.Collections.Generic;

/// <summary>
/// Card type ids in file order; the list is empty when the element is absent.
/// </summary>
public class XmlNewCardTypes
{
    public List<int> newCardTypes = new List<int>();
}
