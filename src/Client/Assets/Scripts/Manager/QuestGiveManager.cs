/*
 * Holds the quest-give table loaded through the AssetBundleLoader and answers lookups on it. Load
 * must run first. After that, Get lists the quest types of a kind or finds the single entry for a
 * type and subtype.
 */
using UnityEngine;
using System.Collections.Generic;

public	class	QuestGiveManager : MonoBehaviour
{
	public	enum	QuestType
	{
		QuestTypeNone			= 0,
		QuestTypeJoin			= 1,
		QuestTypeWinDaily		= 2,
		QuestTypeUseLowMana		= 3,
		QuestTypeUseHighMana	= 4,
		QuestTypeKillUnit		= 5,
		QuestTypeSummon			= 6,
		QuestTypeMagic			= 7,
		QuestTypeTraining		= 8,
		QuestTypeLevel			= 9,
		QuestTypeEntityLevel	= 10,
		QuestTypeChallenge		= 11,
		QuestTypeCollect		= 12,
		QuestTypeEntityLevel2	= 13,
		QuestTypeFirstJoin		= 14,
	}

	public	enum	QuestKind
	{
		QuestKindNone	= 0,
		QuestKindDaily	= 1,
		QuestKindDailyRandom	= 2,
		QuestKindAchievement	= 3,
	}

	private	XmlQuestGive	questGive;

	public	void	Load()
	{
		// Loads only once; later calls return at once and keep the table already held.
		if (null != questGive)
		{
			return ;
		}

		AssetBundleLoader loader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>(TagManager.AssetBundleLoader);
		if (null == loader)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return ;
		}

		questGive =	loader.LoadXml<XmlQuestGive>("x/xquestgive");
		if (null == questGive)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return ;
		}
	}

	/// <summary>
	/// If the table isn't loaded, the list is left as it was rather than cleared. Otherwise it is
	/// cleared and refilled in table order, keeping repeated types.
	/// </summary>
	public	void	Get(QuestKind kind, ref List<int> types)
	{
		if (null == questGive)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return ;
		}

		types.Clear();
		foreach(XmlQuestGive.QuestGive elem in questGive.questGives)
		{
			if (elem.kind != (int)kind)
				continue;

			types.Add(elem.type);
		}
	}

	/// <summary>
	/// Returns the first entry that matches both values, or null when none matches or the table
	/// isn't loaded.
	/// </summary>
	public XmlQuestGive.QuestGive Get(int type, int subType)
	{
		if (null == questGive)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return null;
		}

		foreach (XmlQuestGive.QuestGive elem in questGive.questGives)
		{
			if (elem.type != type)
				continue;

			if (elem.subType != subType)
				continue;

			return elem;
		}

		return null;
	}
}
