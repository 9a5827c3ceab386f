/*
 * Handles the server's answer to leaving a game. Do hides the busy window and reads a subtype. An
 * error is logged, a refusal is ignored, an opponent's departure only posts a notice, and success
 * or any other value returns the client to the lobby. That return releases loaded resources when
 * the game window is hidden, picks the lobby window by game type, drops the opponent unless the
 * user is still in a room, resets the local user to connected, and stops training and loading.
 */
using UnityEngine;

public class ReceiveActionLeave : ReceiveAction
{
	/// <summary>
	/// Do compares the raw integer to these values, so the wire codes are Succeed 0, Error 1,
	/// Opponent 2 and Refuse 3.
	/// </summary>
	private enum SubType
	{
		Succeed,
		Error,
		Opponent,
		Refuse,
	}

	private StageManager stageManager;
	private UserManager userManager;
	private TrainingManager trainingManager;
	private GameWnd gameWnd;
	private BusyWnd busyWnd;
	private BookWnd bookWnd;
	private LobbyWnd lobbyWnd;
	private ChallengeWnd challengeWnd;
	private TrainingWnd trainingWnd;
	private LoadingManager loadingManager;

	public ReceiveActionLeave()
	{
	}

	public override void Init()
	{
		stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
		if (stageManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		trainingManager = MonoSingleton<UtilManager>.Instance.FindComponent<TrainingManager>("TrainingManager");
		if (trainingManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		loadingManager = MonoSingleton<UtilManager>.Instance.FindComponent<LoadingManager>("LoadingManager");
		if (loadingManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
	}

	public override void InitWnd()
	{
		var topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		busyWnd = topWnd.FindChild(WndType.Busy) as BusyWnd;
		if (busyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		bookWnd = topWnd.FindChild(WndType.Book) as BookWnd;
		if (bookWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		lobbyWnd = topWnd.FindChild(WndType.Lobby) as LobbyWnd;
		if (lobbyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
		challengeWnd = topWnd.Find(WndType.Challenge) as ChallengeWnd;
		if (challengeWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
		trainingWnd = topWnd.Find(WndType.Training) as TrainingWnd;
		if (trainingWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			return;
		}
	}

	public override void Do(SP2Packet respond)
	{
		// The || operator short-circuits, so gameWnd is known to be non-null before its
		// TheResultWnd is read in the same condition.
		if (stageManager == null || userManager == null || trainingManager == null || gameWnd == null || loadingManager == null || busyWnd == null || gameWnd.TheResultWnd == null || bookWnd == null || lobbyWnd == null || trainingWnd == null || challengeWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		var subType = respond.PopInt();
		// Hidden before the subtype is checked, so it closes on every reply, errors included.
		busyWnd.Hide();
		if (subType == (int)SubType.Error)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		if (subType == (int)SubType.Refuse)
		{
			return;
		}
		else if (subType == (int)SubType.Opponent)
		{
			var account = respond.PopInt();
			// Shows the departing player's name in the leave text; no stage change or state reset
			// follows.
			gameWnd.TheNoticeWnd.Do(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionLeave_Do), userManager.GetName(account)), 25);
			return;
		}
		else
		{
			// Resources are released only while the game window is not shown.
			if (!gameWnd.IsShow())
			{
				ResourceClear();
			}

			// Try games return to the lobby with lobby music and open the book window if it is not
			// already open. Challenge and training games reopen their own window, and any other
			// type only changes to the lobby stage.
			if (stageManager.TheGameType == StageManager.GameType.TypeTry)
			{
				MonoSingleton<SoundManager>.Instance.Play(Sound.Type.BGMLobby);
				stageManager.Change(Stage.Type.Lobby);
				if (!bookWnd.IsShow())
				{
					bookWnd.Change(WndType.Lobby, WndType.Book);
				}
			}
			else if (stageManager.TheGameType == StageManager.GameType.TypeChallenge)
			{
				stageManager.Change(Stage.Type.Lobby);
				if (!challengeWnd.IsShow())
				{
					lobbyWnd.Change(WndType.Lobby, WndType.Challenge);
				}
			}
			else if (stageManager.TheGameType == StageManager.GameType.TypeTraining)
			{
				stageManager.Change(Stage.Type.Lobby);
				if (!trainingWnd.IsShow())
				{
					lobbyWnd.Change(WndType.Lobby, WndType.Training);
				}
			}
			else
			{
				stageManager.Change(Stage.Type.Lobby);
			}

			// Checked before SetState below overwrites the state: a user still in the room state
			// keeps the opponent record, and any other state removes it.
			if (userManager.GetState(userManager.MyAccount) != User.State.StateRoom)
			{
				userManager.Remove(userManager.OpponentAccount);
			}

			userManager.SetState(userManager.MyAccount, User.State.StateConnectComplete);
			trainingManager.Stop();
			loadingManager.Clear();
			gameWnd.TheResultWnd.Hide();
		}
	}

	/// <summary>
	/// Clears sound, asset bundles, atlases, effects, identifiers, AI entities, buff, item and tip
	/// data, and maps, in that order. A missing component logs its position and skips every clear
	/// after it.
	/// </summary>
	private void ResourceClear()
	{
		MonoSingleton<SoundManager>.Instance.Clear();

		var assetController = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
		if (assetController == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		assetController.Clear();

		var atlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>("AtlasManager");
		if (atlasManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		atlasManager.Clear();

		var effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		effectManager.Clear();

		var identifierManager = MonoSingleton<UtilManager>.Instance.FindComponent<IdentifierManager>("IdentifierManager");
		if (identifierManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		identifierManager.Clear();
		
		var aiEntityManager = MonoSingleton<UtilManager>.Instance.FindComponent<AIEntityManager>("AIEntityManager");
		if (aiEntityManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
		aiEntityManager.Clear();

		var buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlBuffManager>("XmlBuffManager");
		if (buffManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
		buffManager.Clear();

		var itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlItemManager>("XmlItemManager");
		if (itemManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			return;
		}
		itemManager.Clear();

		var tipManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlTipManager>("XmlTipManager");
		if (tipManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(8);
			return;
		}
		tipManager.Clear();

		var mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
		if (mapManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(9);
			return;
		}
		mapManager.Clear();
	}
}
