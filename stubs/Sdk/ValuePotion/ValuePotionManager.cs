// Stand-in for the ValuePotion SDK (analytics and interstitial ads): events are logged and kept,
// user settings logged; no interstitial opens, so its events are never raised.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ValuePotionManager
{
	public static readonly ValuePotionManager instance = new ValuePotionManager();
	public static readonly List<string> trackedEvents = new List<string>();

	public string Android_ClientId, Android_SecretKey, iOS_ClientId, iOS_SecretKey;

	public static event Action<string> OnOpenInterstitial, OnCloseInterstitial;
	public static event Action<string, string> OnFailToOpenInterstitial;

	public static void Initialize()
	{
	}

	public static void TrackEvent(string category, string action, string label = "", double value = 1.0)
	{
		string text = category + "/" + action + "/" + label + "/" + value;
		trackedEvents.Add(text);
		Debug.Log("[ValuePotion] event " + text);
	}

	public static void SetUserId(string id) { SetUser("id", id); }
	public static void SetUserServerId(string id) { SetUser("serverId", id); }
	public static void SetUserBirth(string birth) { SetUser("birth", birth); }
	public static void SetUserGender(string gender) { SetUser("gender", gender); }
	public static void SetUserLevel(int level) { SetUser("level", level.ToString()); }
	public static void SetUserAccountType(string type) { SetUser("accountType", type); }

	static void SetUser(string key, string value)
	{
		Debug.Log("[ValuePotion] user " + key + " = " + value);
	}
}
