// Stand-in for the Google Play Games plugin (GooglePlayGames): the platform signs in a local
// player with an e-mail, keeps the achievement steps and the scores reported to each
// leaderboard, and shows its UIs as log lines. PLAY_GAMES_SIGNIN=fail (or SignInFails) makes
// sign-in fail.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool SignInFails = Environment.GetEnvironmentVariable("PLAY_GAMES_SIGNIN") == "fail";
		public static bool DebugLogEnabled { get; set; }

		static PlayGamesPlatform instance;
		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform(new PlayGamesClientConfiguration())); } }

		public readonly PlayGamesClientConfiguration config;
		readonly PlayGamesLocalUser user;
		public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		public readonly Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
		/// <summary>The Play Games UIs shown, in order ("achievements", "leaderboard").</summary>
		public readonly List<string> shownUIs = new List<string>();

		PlayGamesPlatform(PlayGamesClientConfiguration config)
		{
			this.config = config;
			user = new PlayGamesLocalUser(this);
		}

		/// <summary>A new platform with this configuration: nobody signed in, nothing reported.</summary>
		public static void InitializeInstance(PlayGamesClientConfiguration config) { instance = new PlayGamesPlatform(config); }

		/// <summary>Makes Play Games the active social platform (Social.localUser).</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }
		public bool IsAuthenticated() { return user.authenticated; }
		public void SignOut() { user.authenticated = false; }

		/// <summary>
		/// Fixed strings stand in for the tokens and display name whenever someone is signed in;
		/// the plugin returns values issued by Google sign-in.
		/// </summary>
		public string GetIdToken() { return IsAuthenticated() ? "id-token" : null; }
		public string GetServerAuthCode() { return IsAuthenticated() ? "auth-code" : null; }
		public string GetUserDisplayName() { return IsAuthenticated() ? "Local Player" : string.Empty; }
		public string GetUserEmail() { return user.Email; }
		public string GetUserId() { return IsAuthenticated() ? user.id : "0"; }
		public string GetUserImageUrl() { return null; }

		public void ShowAchievementsUI(Action<UIStatus> callback)
		{
			if (IsAuthenticated()) Show("achievements");
			callback?.Invoke(IsAuthenticated() ? UIStatus.Valid : UIStatus.NotAuthorized);
		}

		public void ShowLeaderboardUI()
		{
			if (IsAuthenticated()) Show("leaderboard");
		}

		void Show(string ui)
		{
			shownUIs.Add(ui);
			Debug.Log("[PlayGames] " + ui + " UI");
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			if (IsAuthenticated())
			{
				achievementSteps.TryGetValue(achievementID, out int had);
				// Steps add up without limit and nothing unlocks; on Play Games an incremental
				// achievement stops at its total steps and unlocks there.
				achievementSteps[achievementID] = had + steps;
			}
			callback?.Invoke(IsAuthenticated());
		}

		/// <summary>The leaderboard keeps the score last reported to it.</summary>
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			// Play Games keeps the player's best score instead.
			if (IsAuthenticated()) scores[board] = score;
			callback?.Invoke(IsAuthenticated());
		}

		public ILeaderboard CreateLeaderboard() { return new PlayGamesLeaderboard(this); }

		public void LoadScores(ILeaderboard board, Action<bool> callback) { board.LoadScores(callback); }
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		readonly PlayGamesPlatform platform;
		internal PlayGamesLocalUser(PlayGamesPlatform platform) { this.platform = platform; }

		public string id { get { return "g-local-player"; } }
		public bool authenticated { get; internal set; }
		/// <summary>Known once signed in, when the configuration requests it.</summary>
		public string Email { get { return authenticated && platform.config.IsRequestingEmail ? "local.player@gmail.example" : string.Empty; } }

		public void Authenticate(Action<bool> callback)
		{
			// Sign-in ends at once and the callback runs before Authenticate returns; the plugin
			// signs in asynchronously.
			authenticated = !PlayGamesPlatform.SignInFails;
			callback?.Invoke(authenticated);
		}
	}

	public class PlayGamesScore : IScore
	{
		public long value { get; set; }
	}

	public class PlayGamesLeaderboard : ILeaderboard
	{
		readonly PlayGamesPlatform platform;
		internal PlayGamesLeaderboard(PlayGamesPlatform platform) { this.platform = platform; }

		public string id { get; set; }
		public TimeScope timeScope { get; set; }
		public IScore localUserScore { get; private set; }

		public void SetUserFilter(string[] userIDs) { }

		public void LoadScores(Action<bool> callback)
		{
			bool ok = platform.IsAuthenticated();
			if (ok && platform.scores.TryGetValue(id, out long score)) localUserScore = new PlayGamesScore { value = score };
			callback?.Invoke(ok);
		}
	}

	/// <summary>Named by the plugin's client interface.</summary>
	public interface TokenClient { }
	public class PlayerStats { }
}

namespace GooglePlayGames.BasicApi
{
	public enum UIStatus { Valid = 1, NotAuthorized = -3 }
	public enum CommonStatusCodes { Success = 0 }

	public struct PlayGamesClientConfiguration
	{
		public bool IsRequestingEmail { get; private set; }

		public class Builder
		{
			bool email;
			public Builder RequestEmail() { email = true; return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { IsRequestingEmail = email }; }
		}
	}
}

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration { }
}

namespace Com.Google.Android.Gms.Common.Api
{
	public class Status { }
	public class GoogleApiClient { }
	public class PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class Stats_LoadPlayerStatsResultObject { }
}
