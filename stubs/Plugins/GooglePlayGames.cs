// Stand-in for Google Play Games (the sign-in service can't be had here): the local user never authenticates,
// achievements stay locked, reports answer failure.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public sealed class Achievement
	{
		public string Id { get; set; }
		public bool IsUnlocked { get; set; }
	}
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi;

	public sealed class PlayGamesLocalUser : ILocalUser
	{
		public bool authenticated { get { return false; } }
		public string id { get { return ""; } }
		public string userName { get { return ""; } }

		/// <summary>
		/// Calls back with false at once and shows no sign-in, while Play Games tries to sign the
		/// player in.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			if (callback != null) callback(false);
		}
	}

	public sealed class PlayGamesPlatform : ISocialPlatform
	{
		private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
		private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		public static PlayGamesPlatform Instance { get { return instance; } }

		public static PlayGamesPlatform Activate()
		{
			UnityEngine.Social.Active = instance;
			return instance;
		}

		public ILocalUser localUser { get { return user; } }

		public void SignOut()
		{
		}

		public Achievement GetAchievement(string achievementId)
		{
			return new Achievement { Id = achievementId, IsUnlocked = false };
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			if (callback != null) callback(false);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null) callback(false);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (callback != null) callback(false);
		}

		/// <summary>
		/// Shows nothing, while Play Games opens its achievements screen.
		/// </summary>
		public void ShowAchievementsUI()
		{
		}

		/// <summary>
		/// Shows nothing, while Play Games opens its leaderboards screen.
		/// </summary>
		public void ShowLeaderboardUI()
		{
		}
	}
}
