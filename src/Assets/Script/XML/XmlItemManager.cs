/*
 * Caches XmlItem data loaded from keys built from its prefix and a type.
 */
using UnityEngine;

public class XmlItemManager : XmlLoadManager<XmlItem>
{
    private XmlItem emptyXml = new XmlItem();

    protected override string Prefix()
    {
        return "x/i/x";
    }

    protected override XmlItem EmptyXml()
    {
        return emptyXml;
    }
}
