/*
 * Handles server quest packets for the local account. Do reads a leading integer that picks one of
 * four actions: add a batch of quests, update one, delete one, or show an error message. The
 * matching private method then pops the rest of the packet in a fixed order. Init and InitWnd must
 * run first to find the user manager and four windows, and Do refuses to act while any of them is
 * missing. Every accepted packet ends by refreshing the quest window and recomputing the lobby's
 * new-quest marker from the stored quest list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReceiveActionQuest : ReceiveAction
{
	private enum SubType
	{
		Add,
		Update,
		Delete,
		Error
	}

	private UserManager userManager;

	private MessageWnd messageWnd;

	private LobbyWnd lobbyWnd;

	private QuestWnd questWnd;

	private QuestCompleteWnd questCompleteWnd;

	public override void Init()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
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
		lobbyWnd = (topWnd.FindChild(WndType.Lobby) as LobbyWnd);
		if (lobbyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		questWnd = (topWnd.FindChild(WndType.Quest) as QuestWnd);
		if (questWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		questCompleteWnd = (topWnd.FindChild(WndType.QuestComplete) as QuestCompleteWnd);
		if (questCompleteWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
	}

	public override void Do(SP2Packet respond)
	{
		if (userManager == null || messageWnd == null || lobbyWnd == null || questWnd == null || questCompleteWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		// Values outside 0–3 match no case, but the refresh and marker update after the switch
		// still run.
		SubType subType = (SubType)respond.PopInt();
		switch (subType)
		{
		case SubType.Add:
			Add(respond);
			break;
		case SubType.Update:
			Update(respond);
			break;
		case SubType.Delete:
			Delete(respond);
			break;
		case SubType.Error:
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionQuest_Do), MessageWnd.Type.Ok, null, null);
			break;
		}
		questWnd.Refresh();
		ToggleNew();
	}

	private void Add(SP2Packet respond)
	{
		// The count is followed by six integers per quest, so a count of 2 pops twelve more
		// integers. A rejected entry stops the loop, and the entries after it are left unread in
		// the packet.
		int num = respond.PopInt();
		for (int i = 0; i < num; i++)
		{
			int id = respond.PopInt();
			int num2 = respond.PopInt();
			int now = respond.PopInt();
			int goal = respond.PopInt();
			int state = respond.PopInt();
			int reward = respond.PopInt();
			if (!userManager.Quest.Add(userManager.MyAccount, id, num2, now, goal, state, reward))
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				break;
			}
		}
	}

	private void Update(SP2Packet respond)
	{
		int account = respond.PopInt();
		int id = respond.PopInt();
		int num = respond.PopInt();
		int now = respond.PopInt();
		int goal = respond.PopInt();
		int state = respond.PopInt();
		if (!userManager.Quest.Update(userManager.MyAccount, account, id, num, now, goal, state))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
		// The reward window is shown even when Quest.Update returned false.
		questCompleteWnd.ShowReward(id, num, now);
		// GA.LogEvent is called only when now, the third integer popped after the account, equals
		// 2; it is passed id and num as strings.
		if (now == 2)
		{
			MonoSingleton<GA>.Instance.LogEvent("Quest", id.ToString(), num.ToString(), 0L);
		}
	}

	private void ToggleNew()
	{
		// The marker is cleared first, so it stays off when the list is null or no quest has State
		// 2. The first quest with State 2 turns it on and ends the scan.
		lobbyWnd.QuestNew(false);
		IList<QuestData> datas = userManager.Quest.GetDatas(userManager.MyAccount);
		if (datas == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		foreach (QuestData item in datas)
		{
			if (item.State == 2)
			{
				lobbyWnd.QuestNew(true);
				break;
			}
		}
	}

	private void Delete(SP2Packet respond)
	{
		int id = respond.PopInt();
		userManager.Quest.Remove(userManager.MyAccount, id);
	}
}
