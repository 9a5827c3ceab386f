/*
 * Caching loader for XmlEntity data; a missing asset yields the shared emptyXml instance.
 */
using UnityEngine;

public class XmlEntityManager : XmlLoadManager<XmlEntity>
{
    private XmlEntity emptyXml = new XmlEntity();

    protected override string Prefix()
    {
        return "x/e/x";
    }

    protected override XmlEntity EmptyXml()
    {
        return emptyXml;
    }
}
