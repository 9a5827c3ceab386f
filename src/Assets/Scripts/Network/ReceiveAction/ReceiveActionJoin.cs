/*
 * Handles the server's reply to joining a game room. Do reads a subtype and records the room
 * settings and the opponent through OnSucceed or OnEnter. It then reads loading ids that drive
 * StageManager's first two loading steps. When the opponent is flagged as AI, Do asks the server
 * for map and card types through SendLoadCardTypes, which sends only while the local user is in
 * the room state and the stage is not resuming.
 */
using UnityEngine;

public class ReceiveActionJoin : ReceiveAction
{
	/// <summary>
	/// Do compares the raw integer to these values, so their order fixes the wire codes: Succeed 0,
	/// Enter 1, EnterAI 2, Error 3.
	/// </summary>
	private enum SubType
	{
		Succeed,
		Enter,
		EnterAI,
		Error,
	}

	private UserManager userManager;
	private SendActionManager sendActionManager;
	private BusyWnd busyWnd;
	private LoadingTipWnd loadingTipWnd;
	private ChallengeManager challengeManager;
	private TrainingManager trainingManager;
	private AIEntityManager aiEntityManager;
	private StageManager stageManager;

	public ReceiveActionJoin()
	{
	}

	public override void Init()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
		if (sendActionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		challengeManager = MonoSingleton<UtilManager>.Instance.FindComponent<ChallengeManager>("ChallengeManager");
		if (challengeManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		trainingManager = MonoSingleton<UtilManager>.Instance.FindComponent<TrainingManager>("TrainingManager");
		if (trainingManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		
		aiEntityManager = MonoSingleton<UtilManager>.Instance.FindComponent<AIEntityManager>("AIEntityManager");
		if (aiEntityManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}

		stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
		if (stageManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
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

		busyWnd = topWnd.Find(WndType.Busy) as BusyWnd;
		if (busyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		var loadingWnd = topWnd.Find(WndType.Loading) as LoadingWnd;
		if (loadingWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		loadingTipWnd = loadingWnd.FindChild(WndType.LoadingTip) as LoadingTipWnd;
		if (loadingTipWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
	}

	public override void Do(SP2Packet respond)
	{
		if (userManager == null || busyWnd == null || loadingTipWnd == null || challengeManager == null || trainingManager == null || aiEntityManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Stays false for Error and for unknown subtypes, so no load request follows them.
		bool isSend = false;
		var subType = respond.PopInt();
		if (subType == (int)SubType.Succeed)
		{
			isSend = OnSucceed(respond);
		}
		else if (subType == (int)SubType.Enter || subType == (int)SubType.EnterAI)
		{
			isSend = OnEnter(respond);
		}
		else if (subType == (int)SubType.Error)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
		busyWnd.Hide();

		// The loading-id count is read after every subtype, including Error, so it always comes
		// after that subtype's own fields.
		var count = respond.PopInt();
		if (count > 0)
		{
			// With a count of 3, GameFirst runs, three ids become loading arguments, and then
			// GameSecond runs; a count of 0 skips both steps.
			stageManager.Loading(StageManager.LoadingState.GameFirst);
			for (int i = 0; i < count; ++i)
			{
				var id = respond.PopInt();
				stageManager.AddLoadingArgument(id);
			}
			stageManager.Loading(StageManager.LoadingState.GameSecond);
		}

		if (!isSend)
		{
			return;
		}

		loadingTipWnd.ShowButton = false;
		SendLoadCardTypes();
	}

	/// <summary>
	/// Sets the local user to the room state first, which SendLoadCardTypes later requires. Reads
	/// the AI flag, challenge level, training level, one more int, the game type and an opponent
	/// flag, then reads the opponent's account, name, rank and nation only when that flag is
	/// nonzero. Returns false when there is no opponent, otherwise the AI flag.
	/// </summary>
	private bool OnSucceed(SP2Packet respond)
	{
		userManager.SetState(userManager.MyAccount, User.State.StateRoom);

		var isAI = respond.PopBool();
		var challengeLevel = respond.PopInt();
		var trainingLevel = respond.PopInt();
		var nextValue = respond.PopInt();
		var gameType = respond.PopInt();
		stageManager.TheGameType = (StageManager.GameType)gameType;
		if (stageManager.TheGameType == StageManager.GameType.TypeChallenge)
		{
			challengeManager.Level = (Challenge.ChallengeLevel)challengeLevel;
		}
		else if (stageManager.TheGameType == StageManager.GameType.TypeTraining)
		{
			trainingManager.Level = trainingLevel;
		}
		// Checked on the raw value for every game type, so a training level of 1 disables AI
		// entities even outside training games.
		if (trainingLevel == 1)
		{
			aiEntityManager.Active = false;
		}

		var hasOpponent = respond.PopInt();
		if (hasOpponent == 0)
		{
			return false;
		}

		var account = respond.PopInt();
		string name = string.Empty;
		respond.PopString(out name);
		var rank = respond.PopInt();
		var nation = respond.PopInt();
		userManager.OpponentAccount = account;
		userManager.Add(account);
		userManager.SetName(account, name);
		userManager.Rank.Set(account, 0, rank, 0, 0, 0, 0, 0);
		userManager.SetTeam(account, Identifier.Team.Opponent);
		userManager.SetNation(account, nation);
		return isAI;
	}

	/// <summary>
	/// Registers the opponent the same way OnSucceed does but leaves the local user's state alone,
	/// so SendLoadCardTypes sends only if that state is already the room state.
	/// </summary>
	private bool OnEnter(SP2Packet respond)
	{
		var isAI = respond.PopBool();
		var account = respond.PopInt();
		string name = string.Empty;
		respond.PopString(out name);
		var rank = respond.PopInt();
		var nation = respond.PopInt();
		userManager.OpponentAccount = account;
		userManager.Add(account);
		userManager.SetName(account, name);
		userManager.Rank.Set(account, 0, rank, 0, 0, 0, 0, 0);
		userManager.SetTeam(account, Identifier.Team.Opponent);
		userManager.SetNation(account, nation);
		return isAI;
	}

	/// <summary>
	/// Returns silently for a resumed stage and logs an error for a user outside the room state.
	/// </summary>
	private void SendLoadCardTypes()
	{
		if (userManager == null || stageManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		if (userManager.GetState(userManager.MyAccount) != User.State.StateRoom)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		if (stageManager.Resume)
		{
			return;
		}
		
		sendActionManager.Do(ClientPacketID.ClientLoadMapAndCardTypes);
	}
}
