/*
 * Resets the local account's daily quests when the server announces a new day. Init must find the
 * user manager and the quest give manager, and InitWnd must find the message, quest and
 * quest-complete windows. Do collects the daily and daily-random quest ids from QuestGiveManager,
 * pops year, month and day, and hands all of them to InitDayily. Whether or not that call
 * succeeds, Do then tells the quest-complete window about the next day and refreshes the quest
 * window.
 */
using System.Collections.Generic;

public class ReceiveActionQuestChangeDay : ReceiveAction
{
	private UserManager userManager;

	private MessageWnd messageWnd;

	private QuestWnd questWnd;

	private QuestGiveManager questGiveManager;

	private QuestCompleteWnd questCompleteWnd;

	public override void Init()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		questGiveManager = MonoSingleton<UtilManager>.Instance.FindComponent<QuestGiveManager>("QuestGiveManager");
		if (questGiveManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		messageWnd = (topWnd.Find(WndType.Message) as MessageWnd);
		if (messageWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		questWnd = (topWnd.FindChild(WndType.Quest) as QuestWnd);
		if (questWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		questCompleteWnd = (topWnd.FindChild(WndType.QuestComplete) as QuestCompleteWnd);
		if (questCompleteWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
	}

	public override void Do(SP2Packet respond)
	{
		if (userManager == null || questGiveManager == null || messageWnd == null || questWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		// Get fills both lists through ref, and they are passed on as read-only wrappers, so
		// InitDayily cannot add or remove ids through them.
		List<int> list = new List<int>();
		List<int> list2 = new List<int>();
		questGiveManager.Get(QuestGiveManager.QuestKind.QuestKindDaily, ref list);
		questGiveManager.Get(QuestGiveManager.QuestKind.QuestKindDailyRandom, ref list2);
		int year = respond.PopInt();
		int month = respond.PopInt();
		int day = respond.PopInt();
		if (!userManager.Quest.InitDayily(userManager.MyAccount, year, month, day, list.AsReadOnly(), list2.AsReadOnly()))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
		questCompleteWnd.ShowNextDay();
		questWnd.Refresh();
	}
}
