// Stand-in for the Facebook SDK for Unity (Facebook.Unity): Init and log-in of a local player.
// The access token is kept on the device (PlayerPrefs) as the SDK keeps it.
// FACEBOOK_LOGIN=fail (or LogInFails) makes log-in fail.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public class AccessToken
	{
		const string Key = "fb_access_token";

		public string UserId { get; private set; }

		public static AccessToken CurrentAccessToken
		{
			get
			{
				string id = PlayerPrefs.GetString(Key, string.Empty);
				return id.Length == 0 ? null : new AccessToken { UserId = id };
			}
			internal set { PlayerPrefs.SetString(Key, value == null ? string.Empty : value.UserId); }
		}

		internal static AccessToken Local() { return new AccessToken { UserId = "100000000000001" }; }
	}

	public interface ILoginResult
	{
		AccessToken AccessToken { get; }
		string Error { get; }
	}

	public delegate void FacebookDelegate<T>(T result);
	public delegate void InitDelegate();

	public static class FB
	{
		public static bool LogInFails = Environment.GetEnvironmentVariable("FACEBOOK_LOGIN") == "fail";

		class LoginResult : ILoginResult
		{
			public AccessToken AccessToken { get; set; }
			public string Error { get; set; }
		}

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp() { }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			var result = new LoginResult();
			if (LogInFails) result.Error = "log-in failed";
			else AccessToken.CurrentAccessToken = result.AccessToken = AccessToken.Local();
			callback?.Invoke(result);
		}
	}
}
