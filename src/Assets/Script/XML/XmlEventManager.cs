/*
 * Loads and caches XmlEventInfo by type, joining its prefix and the type into the bundle key.
 */
using UnityEngine;

public class XmlEventManager : XmlLoadManager<XmlEventInfo>
{
    private XmlEventInfo emptyXml = new XmlEventInfo();

    protected override string Prefix()
    {
        return "x/ev/x";
    }

    protected override XmlEventInfo EmptyXml()
    {
        return emptyXml;
    }
}
