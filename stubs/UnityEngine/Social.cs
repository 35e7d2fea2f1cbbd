// Stand-in for the Unity engine's Social API: the platform interfaces, and as the default
// platform a local one (like Unity's) whose user signs in on the spot and whose leaderboards and
// achievements are kept in memory for the run.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine.SocialPlatforms
{
	public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
	public enum UserScope { Global, FriendsOnly }
	public enum TimeScope { Today, Week, AllTime }

	public struct Range
	{
		public int from;
		public int count;
		public Range(int fromValue, int valueCount) { from = fromValue; count = valueCount; }
	}

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		bool isFriend { get; }
		UserState state { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		void Authenticate(Action<bool, string> callback);
		void LoadFriends(Action<bool> callback);
		IUserProfile[] friends { get; }
		bool authenticated { get; }
		bool underage { get; }
	}

	public interface IAchievement
	{
		void ReportProgress(Action<bool> callback);
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		bool hidden { get; }
		DateTime lastReportedDate { get; }
	}

	public interface IAchievementDescription
	{
		string id { get; set; }
		string title { get; }
		Texture2D image { get; }
		string achievedDescription { get; }
		string unachievedDescription { get; }
		bool hidden { get; }
		int points { get; }
	}

	public interface IScore
	{
		void ReportScore(Action<bool> callback);
		string leaderboardID { get; set; }
		long value { get; set; }
		DateTime date { get; }
		string formattedValue { get; }
		string userID { get; }
		int rank { get; }
	}

	public interface ILeaderboard
	{
		void SetUserFilter(string[] userIDs);
		void LoadScores(Action<bool> callback);
		bool loading { get; }
		string id { get; set; }
		UserScope userScope { get; set; }
		Range range { get; set; }
		TimeScope timeScope { get; set; }
		IScore localUserScore { get; }
		uint maxRange { get; }
		IScore[] scores { get; }
		string title { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		IAchievement CreateAchievement();
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		ILeaderboard CreateLeaderboard();
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
		void Authenticate(ILocalUser user, Action<bool> callback);
		void Authenticate(ILocalUser user, Action<bool, string> callback);
		void LoadFriends(ILocalUser user, Action<bool> callback);
		void LoadScores(ILeaderboard board, Action<bool> callback);
		bool GetLoading(ILeaderboard board);
	}

	// The local platform: one local user, scores and achievements in memory.
	public class Local : ISocialPlatform
	{
		readonly LocalUser user;
		readonly Dictionary<string, Dictionary<string, Score>> boards = new Dictionary<string, Dictionary<string, Score>>();
		readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

		public Local() { user = new LocalUser(this, "Local User", "local-user"); }

		public ILocalUser localUser { get { return user; } }

		bool Ready(string what)
		{
			if (user.authenticated) return true;
			Debug.LogError("You need to authenticate the local user first (" + what + ")");
			return false;
		}

		public void Authenticate(ILocalUser u, Action<bool> callback) { Authenticate(u, (ok, _) => callback?.Invoke(ok)); }
		public void Authenticate(ILocalUser u, Action<bool, string> callback)
		{
			user.authenticated = true;
			callback?.Invoke(true, null);
		}
		public void LoadFriends(ILocalUser u, Action<bool> callback) { callback?.Invoke(Ready("LoadFriends")); }

		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			callback?.Invoke((userIDs ?? new string[0]).Where(id => id == user.id).Select(id => (IUserProfile)user).ToArray());
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!Ready("ReportScore") || board == null) { callback?.Invoke(false); return; }
			if (!boards.TryGetValue(board, out var scores)) boards[board] = scores = new Dictionary<string, Score>();
			// A board keeps each user's best score.
			if (!scores.TryGetValue(user.id, out Score old) || score > old.value)
				scores[user.id] = new Score(board, score, user.id, DateTime.Now);
			callback?.Invoke(true);
		}

		// All scores of a board, best first, ranked from 1.
		List<Score> Ranked(string board)
		{
			var list = boards.TryGetValue(board ?? "", out var scores) ? scores.Values.OrderByDescending(s => s.value).ThenBy(s => s.date).ToList() : new List<Score>();
			for (int i = 0; i < list.Count; i++) list[i].rank = i + 1;
			return list;
		}

		public void LoadScores(string leaderboardID, Action<IScore[]> callback) { callback?.Invoke(Ranked(leaderboardID).ToArray<IScore>()); }

		public ILeaderboard CreateLeaderboard() { return new Leaderboard(this); }

		public void LoadScores(ILeaderboard board, Action<bool> callback)
		{
			var lb = board as Leaderboard;
			if (lb == null || !Ready("LoadScores")) { callback?.Invoke(false); return; }
			lb.loading = true;
			DateTime now = DateTime.Now;
			List<Score> all = Ranked(lb.id).Where(s =>
				lb.timeScope == TimeScope.AllTime ||
				(lb.timeScope == TimeScope.Today && s.date.Date == now.Date) ||
				(lb.timeScope == TimeScope.Week && now - s.date <= TimeSpan.FromDays(7))).ToList();
			string[] filter = lb.UserFilter;
			int first = Math.Max(1, lb.range.from), last = lb.range.count > 0 ? first + lb.range.count - 1 : int.MaxValue;
			lb.scores = all.Where(s => filter != null && filter.Length > 0 ? filter.Contains(s.userID) : s.rank >= first && s.rank <= last).ToArray<IScore>();
			lb.localUserScore = all.FirstOrDefault(s => s.userID == user.id);
			lb.maxRange = (uint)all.Count;
			lb.loading = false;
			callback?.Invoke(true);
		}
		public bool GetLoading(ILeaderboard board) { return board != null && board.loading; }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!Ready("ReportProgress") || achievementID == null) { callback?.Invoke(false); return; }
			if (!achievements.TryGetValue(achievementID, out Achievement a)) achievements[achievementID] = a = new Achievement(this) { id = achievementID };
			a.percentCompleted = Math.Max(a.percentCompleted, progress);
			a.lastReportedDate = DateTime.Now;
			callback?.Invoke(true);
		}
		public void LoadAchievements(Action<IAchievement[]> callback) { callback?.Invoke(achievements.Values.ToArray<IAchievement>()); }
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { callback?.Invoke(new IAchievementDescription[0]); }
		public IAchievement CreateAchievement() { return new Achievement(this); }

		public void ShowAchievementsUI() { Debug.Log("[Social] ShowAchievementsUI (local platform: no UI)"); }
		public void ShowLeaderboardUI() { Debug.Log("[Social] ShowLeaderboardUI (local platform: no UI)"); }
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class UserProfile : IUserProfile
	{
		public UserProfile(string name, string id) { userName = name; this.id = id; state = UserState.Offline; }
		public string userName { get; protected set; }
		public string id { get; protected set; }
		public bool isFriend { get; protected set; }
		public UserState state { get; protected set; }
		public Texture2D image { get; protected set; }
	}

	public class LocalUser : UserProfile, ILocalUser
	{
		readonly ISocialPlatform platform;
		internal LocalUser(ISocialPlatform platform, string name, string id) : base(name, id) { this.platform = platform; state = UserState.Online; }
		public void Authenticate(Action<bool> callback) { platform.Authenticate(this, callback); }
		public void Authenticate(Action<bool, string> callback) { platform.Authenticate(this, callback); }
		public void LoadFriends(Action<bool> callback) { platform.LoadFriends(this, callback); }
		public IUserProfile[] friends { get; } = new IUserProfile[0];
		public bool authenticated { get; internal set; }
		public bool underage { get { return false; } }
	}

	public class Score : IScore
	{
		public Score(string leaderboardID, long value, string userID, DateTime date)
		{
			this.leaderboardID = leaderboardID; this.value = value; this.userID = userID; this.date = date;
		}
		public void ReportScore(Action<bool> callback) { Social.Active.ReportScore(value, leaderboardID, callback); }
		public string leaderboardID { get; set; }
		public long value { get; set; }
		public DateTime date { get; }
		public string formattedValue { get { return value.ToString(); } }
		public string userID { get; }
		public int rank { get; internal set; }
	}

	public class Leaderboard : ILeaderboard
	{
		readonly ISocialPlatform platform;
		internal string[] UserFilter;
		internal Leaderboard(ISocialPlatform platform) { this.platform = platform; }

		public void SetUserFilter(string[] userIDs) { UserFilter = userIDs; }
		public void LoadScores(Action<bool> callback) { platform.LoadScores(this, callback); }
		public bool loading { get; internal set; }
		public string id { get; set; } = "Invalid";
		public UserScope userScope { get; set; } = UserScope.Global;
		public Range range { get; set; } = new Range(1, 10);
		public TimeScope timeScope { get; set; } = TimeScope.AllTime;
		public IScore localUserScore { get; internal set; }
		public uint maxRange { get; internal set; }
		public IScore[] scores { get; internal set; } = new IScore[0];
		public string title { get; } = "";
	}

	public class Achievement : IAchievement
	{
		readonly ISocialPlatform platform;
		internal Achievement(ISocialPlatform platform) { this.platform = platform; }
		public void ReportProgress(Action<bool> callback) { platform.ReportProgress(id, percentCompleted, callback); }
		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool completed { get { return percentCompleted >= 100.0; } }
		public bool hidden { get { return false; } }
		public DateTime lastReportedDate { get; internal set; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;

		public static ISocialPlatform Active { get { return active ?? (active = new Local()); } set { active = value; } }
		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }
		public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}
