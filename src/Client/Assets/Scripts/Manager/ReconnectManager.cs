/*
 * Watches the server connection with a state machine run from Update. It starts in StartCheck and
 * waits for the title window to show. It then shows the busy window and waits in ConnectCheck for
 * a connection, retrying every Length seconds. Once connected it sits in DisconnectCheck. On a
 * drop, MoveTitle sends the player back to the Title stage with a message, and ReConnectCheck
 * retries until connected, completes the title back window and returns to DisconnectCheck. Init
 * must find every reference first; the state methods skip their work while one they need is null.
 */
using UnityEngine;

public class ReconnectManager : MonoBehaviour
{
	public	void	Init()
	{
		TopWnd	topWnd	= MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>(TagManager.TopWnd);
		if(null == topWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		busyWnd = topWnd.FindChild(WndType.Busy) as BusyWnd;
		if (null == busyWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		messageWnd = topWnd.Find(WndType.Message) as MessageWnd;
		if (null == messageWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		titleWnd = topWnd.Find(WndType.Title) as TitleWnd;
		if (null == titleWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		titleBackWnd = titleWnd.FindChild(WndType.TitleBack) as TitleBackWnd;
		if (null == titleBackWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}

		network	= MonoSingleton<UtilManager>.Instance.FindComponent<Network>(TagManager.Network);
		if(null == network)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}

		stageManager	= MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>(TagManager.StageManager);
		if (null == stageManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			return;
		}

		uiUnitMaker	= MonoSingleton<UtilManager>.Instance.FindComponent<UIUnitMaker>(TagManager.UIUnitMaker);
		if (null == uiUnitMaker)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(8);
			return;
		}

		updateWnd = titleWnd.FindChild(WndType.Update) as UpdateWnd;
		if (null == updateWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(9);
			return;
		}
	}

	/// <summary>
	/// Retry interval in seconds for network.ReConnect; this is an instance field, not a const.
	/// </summary>
	private	float	Length	= 5.0f;

	private	float	lapse;

	private	Network	network;
	private	StageManager		stageManager;
	private	BusyWnd				busyWnd;
	private	MessageWnd			messageWnd;
	private	TitleWnd			titleWnd;
	private TitleBackWnd		titleBackWnd;
	private	UIUnitMaker			uiUnitMaker;
	private	UpdateWnd			updateWnd;

	private	enum	State
	{
		StartCheck,
		DisconnectCheck,
		MoveTitle,
		ConnectCheck,
		ReConnectCheck,
	}
	/// <summary>
	/// Left uninitialised, so it starts at StartCheck, the enum's first value.
	/// </summary>
	private	ReconnectManager.State	state;

	void Update()
	{
		if (state == State.StartCheck)
		{
			OnProcessStartCheck();
		}
		else if (state == State.ConnectCheck)
		{
			OnProcessConnectCheck();
		}
		else if (state == State.ReConnectCheck)
		{
			OnProcessReConnectCheck();
		}
		else if (state == State.DisconnectCheck)
		{
			OnProcessDisconnectCheck();
		}
		else if (state == State.MoveTitle)
		{
			OnActionMoveTitle();
		}
	}

	private void OnProcessStartCheck()
	{
		if (null == titleWnd)
			return;

		if (false == titleWnd.IsShow())
			return;

		busyWnd.Show();
		lapse	= Time.time;
		state	= State.ConnectCheck;
	}

	void    OnProcessConnectCheck()
	{
		if (!ConnectCheck())
			return;

		state	= State.DisconnectCheck;
	}

	void    OnProcessReConnectCheck()
	{
		if (!ConnectCheck())
			return;

		if (null == titleBackWnd)
			return;

		titleBackWnd.Complete();

		updateWnd.TextClear();

		state	= State.DisconnectCheck;
	}

	private	bool ConnectCheck()
	{
		if (null == network || null == busyWnd)
			return false;

		// While disconnected, ReConnect is tried at most once per Length seconds, and lapse moves
		// to the time of each try. A call that makes a try always returns false.
		if (!network.IsConnected())
		{
			// MoveTitle does not reset lapse, so an old value makes the first ReConnectCheck frame
			// reconnect at once. For example, with lapse at 10 and that frame at t=100, 100 - 10
			// >= 5 gives a try at 100; the next try comes at 105 or later.
			if (Time.time - lapse < Length)
				return false;

			lapse	= Time.time;
			network.ReConnect();
			return false;
		}

		// The busy window shown by StartCheck or MoveTitle is hidden here once the connection is
		// back.
		if(busyWnd.IsShow())
			busyWnd.Hide();

		return true;
	}

	private	void	OnProcessDisconnectCheck()
	{
		if (null == network)
			return;

		if (network.IsConnected())
			return;

		state	= State.MoveTitle;
	}

	private	void	OnActionMoveTitle()
	{
		if (null == messageWnd || null == stageManager || null == busyWnd || null == uiUnitMaker || null == updateWnd)
			return;

		messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReconnectManager_OnActionMoveTitle), MessageWnd.Type.Ok);
		stageManager.Change(Stage.Type.Title);
		busyWnd.Show();
		uiUnitMaker.Stop();
		ClearLobbyCheckers();
		updateWnd.SetText(TextType.StageTitle_OnActionConnect);
		state	= State.ReConnectCheck;
	}

	private void ClearLobbyCheckers()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>(TagManager.TopWnd);
		if (null == topWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		LobbyWnd lobbyWnd = topWnd.FindChild(WndType.Lobby) as LobbyWnd;
		if (null == lobbyWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return ;
		}

		lobbyWnd.ClearCheckers();
	}
}
