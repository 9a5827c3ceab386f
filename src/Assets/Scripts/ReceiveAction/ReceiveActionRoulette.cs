/*
 * Handles the server's roulette response. Init and InitWnd first resolve the managers and windows.
 * Do then hides the busy indicator and reads a subtype. That subtype leads to one of three
 * outcomes: store the next roulette open time; store it, show the reward and schedule a
 * notification; or show an error and stop the roulette window. After the null check, every path
 * refreshes the lobby's roulette marker. The open time lives in userManager.Roulette for
 * MyAccount, and TogglePresentNew and Notification read it back from there rather than from the
 * packet.
 */
using UnityEngine;

public class ReceiveActionRoulette : ReceiveAction
{
	private UserManager userManager;
	private BusyWnd busyWnd;
	private MessageWnd messageWnd;
	private LobbyWnd lobbyWnd;
	private RouletteWnd rouletteWnd;
	private LocalNotification localNotification;
	private GameOptionManager gameOptionManager;

	private enum SubType
	{
		OpenDateFirst = 0,
		OpenDateUpdate = 1,
		Error = 2
	}

	/// <summary>
	/// Each lookup returns on failure, so a missing manager leaves the later fields null; Do
	/// refuses to run until every one of them is set.
	/// </summary>
	public override void Init()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		localNotification = MonoSingleton<UtilManager>.Instance.FindComponent<LocalNotification>("LocalNotification");
		if (localNotification == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		gameOptionManager = MonoSingleton<UtilManager>.Instance.FindComponent<GameOptionManager>("GameOptionManager");
		if (gameOptionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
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
		busyWnd = topWnd.Find(WndType.Busy) as BusyWnd;
		if (busyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		messageWnd = topWnd.Find(WndType.Message) as MessageWnd;
		if (messageWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		lobbyWnd = topWnd.FindChild(WndType.Lobby) as LobbyWnd;
		if (lobbyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		rouletteWnd = topWnd.FindChild(WndType.Roulette) as RouletteWnd;
		if (rouletteWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
		}
	}

	public override void Do(SP2Packet respond)
	{
		// A reference left null by Init or InitWnd stops the whole response before anything is
		// read from the packet.
		if (userManager == null || busyWnd == null || messageWnd == null || lobbyWnd == null || localNotification == null || gameOptionManager == null || rouletteWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		if (busyWnd.IsShow())
		{
			busyWnd.Hide();
		}
		// The subtype is the first integer and decides which fields follow; an unknown value reads
		// nothing further but still refreshes the lobby marker.
		SubType subType = (SubType)respond.PopInt();
		if (subType == SubType.OpenDateFirst)
		{
			OpenDate(respond);
		}
		if (subType == SubType.OpenDateUpdate)
		{
			OpenUpdate(respond);
		}
		else if (subType == SubType.Error)
		{
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionRoulette_Do01), MessageWnd.Type.Ok, null, null);
			rouletteWnd.Stop();
		}
		TogglePresentNew();
	}

	/// <summary>
	/// Reads five integers as year, month, day, hour and minute, with seconds fixed at zero; the
	/// DateTime constructor throws on an out-of-range field such as month 0, and then the stored
	/// open time stays unchanged.
	/// </summary>
	private void OpenDate(SP2Packet respond)
	{
		int year = respond.PopInt();
		int month = respond.PopInt();
		int day = respond.PopInt();
		int hour = respond.PopInt();
		int minute = respond.PopInt();
		System.DateTime openDate = new System.DateTime(year, month, day, hour, minute, 0);
		userManager.Roulette.Set(userManager.MyAccount, openDate);
	}

	private void OpenUpdate(SP2Packet respond)
	{
		int year = respond.PopInt();
		int month = respond.PopInt();
		int day = respond.PopInt();
		int hour = respond.PopInt();
		int minute = respond.PopInt();
		// The three reward amounts come after the five date fields and go to the roulette window
		// in the same order.
		int gold = respond.PopInt();
		int medal = respond.PopInt();
		int cash = respond.PopInt();
		System.DateTime openDate = new System.DateTime(year, month, day, hour, minute, 0);
		userManager.Roulette.Set(userManager.MyAccount, openDate);
		rouletteWnd.Reward(gold, medal, cash);
		// Runs after Set, so Notification reads the newly stored open time.
		Notification();
	}

	/// <summary>
	/// Marks the lobby roulette as new when the stored open time is already earlier than now; an
	/// open time equal to or later than now clears the mark.
	/// </summary>
	private void TogglePresentNew()
	{
		System.DateTime date = userManager.Roulette.OpenDate(userManager.MyAccount);
		if (System.DateTime.Compare(date, System.DateTime.Now) == -1)
		{
			lobbyWnd.RouletteNew(true);
		}
		else
		{
			lobbyWnd.RouletteNew(false);
		}
	}

	private void Notification()
	{
		// Nothing is scheduled when push notices are off, or when the open time has already
		// passed, which would give a negative delay.
		if (gameOptionManager.PushNoticeValue == false)
		{
			return;
		}
		System.DateTime date = userManager.Roulette.OpenDate(userManager.MyAccount);
		if (System.DateTime.Compare(date, System.DateTime.Now) == -1)
		{
			return;
		}
		// The delay is the time left until opening, e.g. an open time 90 minutes ahead gives a
		// TimeSpan of 1:30:00.
		System.TimeSpan val = date - System.DateTime.Now;
		localNotification.Init();
		localNotification.SendNotification(1, val, MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionRoulette_Notification01), MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionRoulette_Notification02), new Color32(byte.MaxValue, 68, 68, byte.MaxValue), true, true, true, "app_icon");
	}
}
