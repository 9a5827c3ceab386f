/*
 * Caches XmlTraining by type; missing assets return one shared empty instance.
 */
using UnityEngine;

public class XmlTrainingManager : XmlLoadManager<XmlTraining>
{
	private XmlTraining emptyXml = new XmlTraining();

	protected override string Prefix()
	{
		return "x/tr/x";
	}

	protected override XmlTraining EmptyXml()
	{
		return emptyXml;
	}
}
