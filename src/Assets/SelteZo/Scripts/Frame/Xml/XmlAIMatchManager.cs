/*
 * Loads the AI match XML from the asset bundle once and maps a point value to a wait time in
 * seconds, returning 60 when nothing is loaded or no rank matches.
 */
using UnityEngine;

public class XmlAIMatchManager
{
	// Load
	public void Load()
	{
		// Once loaded, later calls do nothing; a failed load leaves the field null, so the next
		// call tries again.
		if (xmlAIMatch != null) return;

		AssetBundleLoader assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
		if (assetBundleLoader == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		xmlAIMatch = assetBundleLoader.LoadXml<XmlAIMatch> ("x/xaimatch");
		if (xmlAIMatch == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	// Public Methods
	public int WaitSecond(int point)
	{
		if (xmlAIMatch == null)
		{
			return 60;
		}
		
		// The first entry whose point is at least the given point wins, so entry order matters.
		// For example, with (100, 30) then (200, 45), a point of 150 gives 45 and a point of 250
		// gives 60.
		foreach(XmlAIMatch.RankSecond rankSecond in xmlAIMatch.rankSeconds)
		{
			if ( point <=  rankSecond.point)
			{
				return rankSecond.second;
			}
		}
		return 60;
	}
	
	// Private Fields
	private XmlAIMatch xmlAIMatch;
}
