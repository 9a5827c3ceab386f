/*
 * Runs the lobby stage: entering loads quest data and shows the lobby window, and leaving hides
 * the lobby's windows and clears loading, device and notification state. StageManager's loading
 * phases call Loading. GameFirst and GameSecond reserve loads at once, while GameThird starts a
 * small sub-state machine that OnUpdate advances each tick. That machine reserves the opponent
 * resource load and waits for it to finish. It then sends either a resume or a ready packet,
 * depending on the parent's Resume flag, and returns to None.
 */
using UnityEngine;
using Packet;

public class StageLobby : Stage 
{
	/// <summary>
	/// 하위 상태
	/// </summary>
	private enum SubState
	{
		/// <summary>
		/// None means OnUpdate does nothing; the other values run in the order listed, each step
		/// setting the next.
		/// </summary>
		None = 0,
		ActionLoadOpponent,
		ProcessLoadOpponent,
		ActionSend
	}
	private SubState subState;

	private TopWnd			topWnd;
	private LoadingManager	loadingManager;
	private SendActionManager sendActionManager;

	public StageLobby() 
	{
		return;
	}

	public override void SetType()
	{
		type = global::Stage.Type.Lobby;
	}

	protected override void OnInit()
	{
		// Lookups stop at the first missing component, so a failure leaves that field and every
		// later one null; the numbered error codes tell which lookup failed.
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

		return;
	}

	public override void Entering()
	{
		// Quest data is loaded before the lobby window is shown; if the quest manager is missing,
		// the window is not shown at all.
		QuestGiveManager questGiveManager = MonoSingleton<UtilManager>.Instance.FindComponent<QuestGiveManager>("QuestGiveManager");
		if (questGiveManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		questGiveManager.Load();

		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);	
			return;
		}

		topWnd.ShowChild(WndType.Lobby);
		return;
	}

	public override void Leaving()
	{		
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}	

		// Resetting the sub-state stops a pending opponent load or packet send from carrying on
		// after the stage is left.
		subState = SubState.None;
		topWnd.HideChild(WndType.Lobby);
		topWnd.HideChild(WndType.Quest);
		topWnd.HideChild(WndType.Shop);
		topWnd.HideChild(WndType.Present);
		topWnd.HideChild(WndType.MyCard);
		topWnd.HideChild(WndType.Book);
		topWnd.HideChild(WndType.Leader);
		topWnd.HideChild(WndType.Loading);
		topWnd.HideChild(WndType.Ranking);
		topWnd.HideChild(WndType.Profile);
		topWnd.HideChild(WndType.Roulette);
		topWnd.HideChild(WndType.Help);
		topWnd.HideChild(WndType.Training);
		topWnd.HideChild(WndType.Challenge);

		// Each cleanup step after this returns early when its component is missing, so the steps
		// after it are skipped in that case.
		loadingManager.Clear();

		LobbyWnd lobbyWnd = topWnd.FindChild(WndType.Lobby) as LobbyWnd;
		if (lobbyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		lobbyWnd.DestroyLobbyEffect();

		AndroidManager androidManager = MonoSingleton<UtilManager>.Instance.FindComponent<AndroidManager>("AndroidManager");
		if (androidManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		androidManager.Clear();

		LocalNotification local = MonoSingleton<UtilManager>.Instance.FindComponent<LocalNotification>("LocalNotification");
		if (local == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		local.Clear();
		return;
	}

	public override void AddLoadingArgument(object argument)
	{
		if (loadingManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		loadingManager.AddArgument(argument);
		return;
	}

	public override void Loading(StageManager.LoadingState loadingStage) 
	{
		if (loadingManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Any other loading state, including the lobby ones, is ignored here.
		if (loadingStage == StageManager.LoadingState.GameFirst)
		{					
			loadingManager.AddReserve(LoadingType.GameSimple);			
		}
		else if (loadingStage == StageManager.LoadingState.GameSecond)
		{
			loadingManager.AddReserve(LoadingType.MyResource);			
		}
		else if (loadingStage == StageManager.LoadingState.GameThird)
		{
			// The opponent load is not reserved here; OnUpdate does it on the next tick through
			// OnActionLoadOpponent.
			subState = SubState.ActionLoadOpponent;
		}
		return;
	}
	
	public override void OnUpdate()
	{
		if (subState == SubState.ActionLoadOpponent)
		{
			OnActionLoadOpponent();
		}
		else if (subState == SubState.ProcessLoadOpponent)
		{
			OnProcessLoadOpponent();
		}
		else if (subState == SubState.ActionSend)
		{
			OnActionSend();
		}
		return;
	}

	private void OnActionLoadOpponent()
	{
		loadingManager.AddReserve(LoadingType.OpponentResource);
		subState = SubState.ProcessLoadOpponent;
		return;
	}		
	
	private void OnProcessLoadOpponent()
	{
		if (loadingManager == null)
		{
			subState = SubState.None;
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Polls every tick and moves on only when nothing is loading and the last load type is
		// OpponentResource, so a finished load of another type does not count.
		if (loadingManager.IsLoading())
		{
			return;
		}
		
		if (loadingManager.TheType != LoadingType.OpponentResource)
		{
			return;
		}
		
		subState = SubState.ActionSend;
		return;
	}

	private void OnActionSend()
	{
		if (sendActionManager == null || parent == null)
		{
			subState = SubState.None;
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// On resume the packet gets the SubType.Second argument before it is sent; otherwise a
		// plain ready packet goes out. The sub-state then returns to None, so one packet is sent
		// per GameThird.
		if(parent.Resume == true)
		{
			sendActionManager.AddArgument(SendActionResume.SubType.Second);
			sendActionManager.Do(ClientPacketID.ClientResume);
		}
		else
		{
			sendActionManager.Do(ClientPacketID.ClientReady);
		}

		subState = SubState.None;
		return;
	}

} // end public class
