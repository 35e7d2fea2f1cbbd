// Stand-in for the Unity engine's Social API: the platform interfaces the game's sign-in code
// goes through, and as the default platform a local one (like Unity's) whose user signs in on
// the spot.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { AllTime = 2 }

	public interface IUserProfile
	{
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface IScore
	{
		long value { get; }
	}

	public interface ILeaderboard
	{
		void SetUserFilter(string[] userIDs);
		void LoadScores(Action<bool> callback);
		string id { get; set; }
		TimeScope timeScope { get; set; }
		IScore localUserScore { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}

	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			public string id { get { return "local-user"; } }
			public bool authenticated { get; private set; }
			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				callback?.Invoke(true);
			}
		}

		readonly User user = new User();
		public ILocalUser localUser { get { return user; } }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;

		public static ISocialPlatform Active { get { return active ?? (active = new Local()); } set { active = value; } }
		public static ILocalUser localUser { get { return Active.localUser; } }
	}
}
