/*
 * Runs the title stage. Loading(LobbyFirst) starts a chain that OnUpdate advances tick by tick:
 * connect the network if needed, wait for the connection, reserve and wait for the UI load, then
 * send the client key packet. Loading(LobbySecond) starts a second chain that reserves and waits
 * for the lobby load and then changes to the lobby stage. Each connect and UI step shows progress
 * text in the update window. A missing component sets the sub-state to None, which stops the
 * chain.
 */
using UnityEngine;
using Packet;

public class StageTitle : Stage 
{
	/// <summary>
	/// 하위 상태
	/// </summary>
	private enum SubState
	{
		None = 0,
		ActionConnect,		// 서버에 연결 시도
		ProcessConnect,		// 서버에 연결 중
		ActionLoadUI,		// UI 로딩 시도
		ProcessLoadUI,		// UI 로딩 중
		ActionSendServer,	// 서버에 연결 정보 보냄
		/// <summary>
		/// ProcessReceive has no branch in OnUpdate, so after the key is sent the stage idles until
		/// Loading moves it on.
		/// </summary>
		ProcessReceive,		// 서버에 연결하는 작업이 완료됨
		ActionLoadLobby,    // 로비 리소스 로딩 시도
		ProcessLoadLobby	// 로비 리소스 로딩 중
		,ActionChangeLobby  // 로비로 상태 변경 시도
	}
	private SubState subState;

	// 자주 쓰이는 변수들 기억하기 위함
	private TopWnd			topWnd;
	private LoadingManager	loadingManager;
	private SendActionManager sendActionManager;

	private Network			network;
	private Main			main;
	private ReconnectManager reconnectManager;
	private UpdateWnd updateWnd;
	
	public StageTitle() 
	{
		return;
	}

	public override void SetType()
	{
		type = global::Stage.Type.Title;
		return;
	}
	
	protected override void OnInit()
	{
		topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);	
			return;
		}
	
		loadingManager = MonoSingleton<UtilManager>.Instance.FindComponent<LoadingManager>("LoadingManager");
		if (loadingManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);	
			return;
		}

		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
		if(sendActionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		network = MonoSingleton<UtilManager>.Instance.FindComponent<Network>("Network");
		if (network == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		
		main = MonoSingleton<UtilManager>.Instance.FindComponent<Main>("Main");
		if (main == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}

		reconnectManager = MonoSingleton<UtilManager>.Instance.FindComponent<ReconnectManager>("ReconnectManager");
		if (reconnectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
      
      	// The update window is looked up under the title window, not under the top window.
      	TitleWnd titleWnd = topWnd.FindChild(WndType.Title) as TitleWnd;
        if(titleWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }
      
      	updateWnd = titleWnd.FindChild(WndType.Update) as UpdateWnd;
      	if(updateWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

		return;
	}

	/// <summary>
	/// 해당 상태로 들어갈 때 변경되는 것들
	/// </summary>
	public override void Entering()
	{		
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		topWnd.ShowChild(WndType.Title);
		return;
	}

	/// <summary>
	/// 해당 상태로 나올 때 변경되는 것들
	/// </summary>
	public override void Leaving()
	{
		if (topWnd == null || loadingManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// Resetting the sub-state stops any chain in progress once the stage is left.
		subState = SubState.None;
		topWnd.HideChild(WndType.Title);
		topWnd.HideChild(WndType.Loading);

		loadingManager.Clear();
		return;
	}

	public override void Loading(StageManager.LoadingState loadingStage) 
	{
		// Other loading states are ignored, leaving the current sub-state as it is.
		if (loadingStage == StageManager.LoadingState.LobbyFirst)
		{
			subState = SubState.ActionConnect;			
		}
		else if (loadingStage == StageManager.LoadingState.LobbySecond)
		{
			subState = SubState.ActionLoadLobby;
		}
		return;
	}
	
	public override void OnUpdate()
	{
		if (subState == SubState.ActionConnect)
		{
			OnActionConnect();
		}
		else if (subState == SubState.ProcessConnect)
		{
			OnProcessConnect();
		}
		else if (subState == SubState.ActionLoadUI)
		{
			OnActionLoadUI();
		}
		else if (subState == SubState.ProcessLoadUI)
		{
			OnProcessLoadUI();
		}
		else if (subState == SubState.ActionSendServer)
		{
			OnActionConnectServer();
		}
		else if (subState == SubState.ActionLoadLobby)
		{
			OnActionLoadLobby();
		}
		else if (subState == SubState.ProcessLoadLobby)
		{
			OnProcessLoadLobby();
		}
		else if (subState == SubState.ActionChangeLobby)
		{
			OnActionChangeLobby();
		}

		return;
	}

	private void OnActionConnect()
	{
		if (network == null || main == null || reconnectManager == null)
		{
			subState = SubState.None;
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
			
		// The network and reconnect manager are set up only when the network is not already
		// active, so running this chain again does not set them up twice.
		if (network.Active() == false)
		{
			network.Init(main.TheReceivePackets, main.ConnectMyserver);
			reconnectManager.Init();
		}

		updateWnd.SetText(TextType.StageTitle_OnActionConnect);
		subState = SubState.ProcessConnect;
		return;
	}
	
	private void OnProcessConnect()
	{
		if (network == null)
		{
			subState = SubState.None;
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Polled each tick with no time limit; the chain waits here for as long as the connection
		// is down.
		if(network.IsConnected() == false)
		{
			return;
		}

		subState = SubState.ActionLoadUI;
		return;
	}
		
	private void OnActionLoadUI()
	{
		if (loadingManager == null)
		{
			subState = SubState.None;
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		loadingManager.AddReserve(LoadingType.UIWnd);
      	updateWnd.SetText(TextType.StageTitle_OnActionLoadUI);
		subState = SubState.ProcessLoadUI;
		return;
	}
	
	private void OnProcessLoadUI()
	{
		if (loadingManager == null)
		{
			subState = SubState.None;
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		if (loadingManager.IsLoading())
		{
			return;
		}
		
		// Both checks are needed: loading must be idle and the last load must be UIWnd, so an
		// earlier finished load of another type does not end the wait.
		if (loadingManager.TheType != LoadingType.UIWnd)
		{
			return;
		}
		
		subState = SubState.ActionSendServer;
		return;
	}

	private void OnActionConnectServer()
	{
      	if(sendActionManager == null)
        {
			subState = SubState.None;
			MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
      
      	sendActionManager.Do(ClientPacketID.ClientKey);
		subState = SubState.ProcessReceive;
		return;
	}

	private void OnActionLoadLobby()
	{
		if (loadingManager == null)
		{
			subState = SubState.None;
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
      
      	loadingManager.AddReserve(LoadingType.Lobby);
	
		subState = SubState.ProcessLoadLobby;
		return;
	}
	
	private void OnProcessLoadLobby()
	{
		if (loadingManager == null)
		{
			subState = SubState.None;
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		if (loadingManager.IsLoading())
		{
			return;
		}

		// Same idle-and-type check as the UI wait, here for the Lobby load.
		if (loadingManager.TheType != LoadingType.Lobby)
		{
			return;
		}
		
		subState = SubState.ActionChangeLobby;
		return;
	}
	
	
	private void OnActionChangeLobby()
	{
		// The sub-state is cleared after the change so this step runs only once.
		Change(Stage.Type.Lobby);
		subState = SubState.None;
		return;
	}

} // end public class
