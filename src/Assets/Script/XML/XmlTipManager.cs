/*
 * Caching loader for XmlTip data under prefix-plus-type keys.
 */
using UnityEngine;

public class XmlTipManager : XmlLoadManager<XmlTip>
{
	private XmlTip emptyXml = new XmlTip();

	protected override string Prefix()
	{
		return "x/p/x";
	}

	protected override XmlTip EmptyXml()
	{
		return emptyXml;
	}
}
