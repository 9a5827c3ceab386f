/*
 * Applies the end-of-match result from the server. Do reads thirteen ints in a fixed order, stores
 * the new rank, level, gold and gem for the local account, and fills a reused ResultInfo with the
 * change from the values held before. A set reserve-match flag routes the info to the reserve
 * window, otherwise it goes to the result screens, and the flag is then cleared. Do then updates
 * training and tutorial progress by game type and by who lost, moves the account into the
 * game-result state, reports Google Play achievements and logs currency, level and rank changes to
 * analytics.
 */
using UnityEngine;
using GooglePlayGames;

public class ReceiveActionResult : ReceiveAction {
	/// <summary>
	/// A single instance that Do clears and refills for each result instead of creating a new one.
	/// </summary>
	private ResultInfo resultInfo = new ResultInfo();

	private GameWnd gameWnd;
	private UserManager userManager;
	private TrainingManager trainingManager;

	private AIEntityManager aiEntityManager;

	private EntityLevelWnd entityLevelWnd;
	private ResultPointWnd resultPointWnd;

	private StageManager stageManager;
	private TutorialStageManager tutorialStageManager;

	private ReserveWnd reserveWnd;
	private MatchingNoticeWnd matchingNoticeWnd;

	//-------------------------------------------------------------------------------------------------------

	public ReceiveActionResult() { }

	//-------------------------------------------------------------------------------------------------------

	public override void Init()
	{
		this.userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (this.userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		this.trainingManager = MonoSingleton<UtilManager>.Instance.FindComponent<TrainingManager>("TrainingManager");
		if (this.trainingManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		this.aiEntityManager = MonoSingleton<UtilManager>.Instance.FindComponent<AIEntityManager>("AIEntityManager");
		if (this.aiEntityManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

		this.stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
		if (this.stageManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }

		this.tutorialStageManager = MonoSingleton<UtilManager>.Instance.FindComponent<TutorialStageManager>("TutorialStageManager");
		if (this.tutorialStageManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(5); return; }
	}

	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		this.gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (this.gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		ResultWnd resultWnd = this.gameWnd.FindChild(WndType.Result) as ResultWnd;
		if (resultWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

		this.entityLevelWnd = resultWnd.FindChild(WndType.EntityLevel) as EntityLevelWnd;
		if (this.entityLevelWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }

		this.resultPointWnd = resultWnd.FindChild(WndType.ResultPoint) as ResultPointWnd;
		if (this.resultPointWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(5); return; }

		this.reserveWnd = topWnd.FindChild(WndType.Reserve) as ReserveWnd;
		if (this.reserveWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(6); return; }

		this.matchingNoticeWnd = this.gameWnd.FindChild(WndType.MatchingNotice) as MatchingNoticeWnd;
		if (this.matchingNoticeWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(7); return; }
	}

	//-------------------------------------------------------------------------------------------------------

	public override void Do(SP2Packet respond)
	{
		if (this.gameWnd == null || this.userManager == null || this.trainingManager == null || this.aiEntityManager == null || this.resultPointWnd == null || this.entityLevelWnd == null || this.stageManager == null || this.tutorialStageManager == null || this.reserveWnd == null || this.matchingNoticeWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		// The read order must match the order the server writes; this account is compared with
		// MyAccount later to tell a local loss from a win.
		int defeatAccount = respond.PopInt();
		int rankPoint = respond.PopInt();
		int rankType = respond.PopInt();
		int rankStreak = respond.PopInt();
		int rankWin = respond.PopInt();
		int rankDefeat = respond.PopInt();
		int rankRanking = respond.PopInt();
		int expValue = respond.PopInt();
		int level = respond.PopInt();
		int challengeLevel = respond.PopInt();
		int trainingLevel = respond.PopInt();
		int gold = respond.PopInt();
		int gem = respond.PopInt();

		// Each previous value is read before its Set so the gaps below can be computed; reading
		// after the Set would make every gap zero.
		int beginPoint = this.userManager.Rank.Point(this.userManager.MyAccount);
		int beginType = (int)this.userManager.Rank.Type(this.userManager.MyAccount);
		// The received rankRanking fills one slot, while the last argument keeps the Ranking
		// already stored for the account.
		this.userManager.Rank.Set(this.userManager.MyAccount, rankPoint, rankType, rankStreak, rankWin, rankDefeat, rankRanking, this.userManager.Rank.Ranking(this.userManager.MyAccount));

		int beginExpValue = this.userManager.Level.Exp(this.userManager.MyAccount);
		int beginLevel = this.userManager.Level.Level(this.userManager.MyAccount);
		this.userManager.Level.Set(this.userManager.MyAccount, level, expValue);

		int beginGold = this.userManager.Player.GetGold(this.userManager.MyAccount);
		this.userManager.Player.SetGold(this.userManager.MyAccount, gold);

		int beginGem = this.userManager.Player.GetGem(this.userManager.MyAccount);
		this.userManager.Player.SetGem(this.userManager.MyAccount, gem);

        this.resultInfo.Clear();
		this.resultInfo.DefeatAccount = defeatAccount;
		this.resultInfo.TheType = (Rank.Type)rankType;
		this.resultInfo.ThePreType = (Rank.Type)beginType;
		this.resultInfo.Streak = rankStreak;
		// For example, a beginPoint of 1200 and a rankPoint of 1230 give a GapPoint of 30; a drop
		// in points gives a negative gap.
		this.resultInfo.GapPoint = rankPoint - beginPoint;
		// Compares the rank types as their integer values, so a promotion of one step gives 1 and
		// a demotion gives -1.
		this.resultInfo.GapType = rankType - beginType;
		this.resultInfo.GapExp = expValue - beginExpValue;
		this.resultInfo.GapLevel = level - beginLevel;
		this.resultInfo.GapGold = gold - beginGold;
		this.resultInfo.GapGem = gem - beginGem;

		// When a reserved match is flagged, the result goes to the reserve window and the matching
		// notice is hidden instead of showing the normal result screens.
		if (this.userManager.GetReserveMatch(this.userManager.MyAccount)) {
			this.reserveWnd.Do(this.resultInfo);
			this.matchingNoticeWnd.Hide();
		} else {
			this.gameWnd.TheResultWnd.ShowByServer(this.resultInfo);
			this.resultPointWnd.SetResultInfo(this.resultInfo);
			this.entityLevelWnd.SetWinnerAndLoser(this.resultInfo.DefeatAccount, this.resultInfo.Streak);
		}
		// Cleared on both branches, so the next result uses the normal screens unless a new
		// reserve response sets the flag again.
		this.userManager.SetReserveMatch(this.userManager.MyAccount, false);

		// Must run before UpdateTutorial, which compares the stored training level that this call
		// may overwrite.
		this.UpdateTraining(defeatAccount, trainingLevel);

		this.userManager.Player.SetChallengeLevel(this.userManager.MyAccount, challengeLevel);

		this.UpdateTutorial(defeatAccount);

		this.aiEntityManager.Active = false;

		this.userManager.SetState(this.userManager.MyAccount, User.State.StateGameResult);
        this.gameWnd.TheGameTrainingTutorialWnd.Hide();

		// Only a rank type rise, compared as integers, sets the review message; a drop or an
		// unchanged type leaves it alone.
		if (rankType > beginType) { this.userManager.AppReview.SetShowMessage(this.userManager.MyAccount, true); }

		// The streak reports happen for every game type; the win and loss achievements are limited
		// to normal and friendly matches inside.
		this.SetGoogleAchievement(defeatAccount, rankStreak);

		//---------------------------------------------------------------------------------------------

		if (this.resultInfo.GapGem > 0) { MonoSingleton<GA>.Instance.LogEvent("Gem", "Make", "Play", this.resultInfo.GapGem); }
		if (this.resultInfo.GapGold > 0) { MonoSingleton<GA>.Instance.LogEvent("Gold", "Make", "Play", this.resultInfo.GapGold); }

		// Any level change, in either direction, logs a "Level" "Up" event labelled with the new
		// level.
		if (level != beginLevel) { MonoSingleton<GA>.Instance.LogEvent("Level", "Up", level.ToString(), 0); }

		// Rank moves are logged by their new type; an unchanged type logs neither event.
		if (rankType > beginType) { MonoSingleton<GA>.Instance.LogEvent("Rank", "Up", rankType.ToString(), 0); }
		if (rankType < beginType) { MonoSingleton<GA>.Instance.LogEvent("Rank", "Down", rankType.ToString(), 0); }
	}

	/// <summary>
	/// A local loss stops training and saves nothing. Otherwise the server's trainingLevel is
	/// stored only in training games, so a win in any other game type changes nothing here.
	/// </summary>
	private void UpdateTraining(int defeatAccount, int trainingLevel)
	{
		if (defeatAccount == this.userManager.MyAccount) { this.trainingManager.Stop(); return; }
		if (this.stageManager.TheGameType != StageManager.GameType.TypeTraining) { return; }

		this.userManager.Player.SetTrainingLevel(this.userManager.MyAccount, trainingLevel);
	}

	/// <summary>
	/// Advances the tutorial at most once per result. Training games at Training01 to Training03
	/// advance only on a local win and return either way. AI games at AI01, AI02GameBefore or
	/// AI02GameAfter advance whatever the outcome. Challenge games at ChallengeGameBefore advance,
	/// and training games at StoryGameBefore advance when the stored training level is at most
	/// trainingManager.Level.
	/// </summary>
	private void UpdateTutorial(int defeatAccount)
	{
		if (this.stageManager.TheGameType == StageManager.GameType.TypeTraining) {
			//Training Tutorial
			if (this.userManager.Player.GetTutorialStage(this.userManager.MyAccount) == TutorialStage.TutorialStageType.Training01 || this.userManager.Player.GetTutorialStage(this.userManager.MyAccount) == TutorialStage.TutorialStageType.Training02 || this.userManager.Player.GetTutorialStage(this.userManager.MyAccount) == TutorialStage.TutorialStageType.Training03) {
				// A local loss leaves the training tutorial stage unchanged.
				if (defeatAccount == this.userManager.MyAccount) { return; }

				this.tutorialStageManager.UpdateNextStage();
				return;
			}
		}

		if (this.stageManager.TheGameType == StageManager.GameType.TypeAI) {
			//Story Tutorial
			if (this.userManager.Player.GetTutorialStage(this.userManager.MyAccount) == TutorialStage.TutorialStageType.AI01 || this.userManager.Player.GetTutorialStage(this.userManager.MyAccount) == TutorialStage.TutorialStageType.AI02GameBefore || this.userManager.Player.GetTutorialStage(this.userManager.MyAccount) == TutorialStage.TutorialStageType.AI02GameAfter) { this.tutorialStageManager.UpdateNextStage(); return; }
		}

		// Training games only reach this chain when their stage is not Training01 to Training03.
		if (this.stageManager.TheGameType == StageManager.GameType.TypeChallenge) {
			//Challenge Tutorial
			if (this.userManager.Player.GetTutorialStage(this.userManager.MyAccount) == TutorialStage.TutorialStageType.ChallengeGameBefore) { this.tutorialStageManager.UpdateNextStage(); }
		} else if (this.stageManager.TheGameType == StageManager.GameType.TypeTraining) {
			//Story Tutorial
			if (this.userManager.Player.GetTrainingLevel(this.userManager.MyAccount) <= this.trainingManager.Level && this.userManager.Player.GetTutorialStage(this.userManager.MyAccount) == TutorialStage.TutorialStageType.StoryGameBefore) { this.tutorialStageManager.UpdateNextStage(); }
		}
	}

	//------------------------------------------------------------------------------------------

	private void SetGoogleAchievement(int defeatAccount, int streak) {
		// The thresholds add up, so a streak of 6 reports both the 2 and the 6 achievements at
		// full progress, and a streak of 1 reports none.
		if (streak >= 2) { Social.ReportProgress("CgkIjpuVq5kEEAIQFA", 100.0f, (bool success) => { if (success) { } }); }
		if (streak >= 6) { Social.ReportProgress("CgkIjpuVq5kEEAIQFQ", 100.0f, (bool success) => { if (success) { } }); }
		if (streak >= 10) { Social.ReportProgress("CgkIjpuVq5kEEAIQFg", 100.0f, (bool success) => { if (success) { } }); }
		if (streak >= 20) { Social.ReportProgress("CgkIjpuVq5kEEAIQFw", 100.0f, (bool success) => { if (success) { } }); }

		// Other game types stop here after the streak reports.
		if (this.stageManager.TheGameType != StageManager.GameType.TypeNormal && this.stageManager.TheGameType != StageManager.GameType.TypeFriendlyMatch) { return; }

		// The cast throws InvalidCastException if the active social platform is not
		// PlayGamesPlatform.
		PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;

		// Local loss branch. Each step unlocks the next in a chain of three: the first is
		// incremented while locked, and once it reads as unlocked the second is started, then
		// likewise the third.
		if (defeatAccount == this.userManager.MyAccount) {
			Social.ReportProgress("CgkIjpuVq5kEEAIQAg", 100.0f, (bool success) => { if (success) { } });

			// The increment is requested only while the first achievement still reads as locked.
			if (!this.IsAchievementUnlocked(platform, "CgkIjpuVq5kEEAIQGw")) { platform.IncrementAchievement("CgkIjpuVq5kEEAIQGw", 1, (bool success) => { }); }
			if (this.IsAchievementUnlocked(platform, "CgkIjpuVq5kEEAIQGw")) { this.SetActiveAchievement("CgkIjpuVq5kEEAIQHA"); }
			if (this.IsAchievementUnlocked(platform, "CgkIjpuVq5kEEAIQHA")) { this.SetActiveAchievement("CgkIjpuVq5kEEAIQHQ"); }
		} else if (defeatAccount != this.userManager.MyAccount) {
			// Win branch, with the same three-step chain as the loss branch but its own
			// achievements.
			Social.ReportProgress("CgkIjpuVq5kEEAIQAw", 100.0f, (bool success) => { if (success) { } });

			if (!this.IsAchievementUnlocked(platform, "CgkIjpuVq5kEEAIQGA")) { platform.IncrementAchievement("CgkIjpuVq5kEEAIQGA", 1, (bool success) => { }); }
			if (this.IsAchievementUnlocked(platform, "CgkIjpuVq5kEEAIQGA")) { this.SetActiveAchievement("CgkIjpuVq5kEEAIQGQ"); }
			if (this.IsAchievementUnlocked(platform, "CgkIjpuVq5kEEAIQGQ")) { this.SetActiveAchievement("CgkIjpuVq5kEEAIQGg"); }
		}
	}

	/// <summary>
	/// An achievement the platform does not return counts as locked.
	/// </summary>
	private bool IsAchievementUnlocked(PlayGamesPlatform platform, string achievementID) {
		var achievement = platform.GetAchievement(achievementID);
		return achievement != null && achievement.IsUnlocked;
	}

	/// <summary>
	/// Reports zero progress for the achievement, then increments it by one step on the Play Games
	/// platform.
	/// </summary>
	private void SetActiveAchievement(string achievementID) {
		Social.ReportProgress(achievementID, 0, (bool success) => { if (success) { } });
		((PlayGamesPlatform)Social.Active).IncrementAchievement(achievementID, 1, (bool success) => { });
	}
}
