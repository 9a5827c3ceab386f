/*
 * Loads and caches XmlBuff data under keys made from its prefix plus the requested type.
 */
using UnityEngine;

public class XmlBuffManager : XmlLoadManager<XmlBuff>
{
    private XmlBuff emptyXml = new XmlBuff();

    protected override string Prefix()
    {
        return "x/b/xbuff";
    }

    protected override XmlBuff EmptyXml()
    {
        return emptyXml;
    }
}
