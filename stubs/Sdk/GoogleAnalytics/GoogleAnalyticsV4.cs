// Stand-in for the Google Analytics v4 plugin: keeps the user id and logs the session start.
using UnityEngine;

public class GoogleAnalyticsV4
{
	public static readonly GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

	public string userId;

	public void SetUserIDOverride(string userId)
	{
		this.userId = userId;
	}

	public void StartSession()
	{
		Debug.Log("[GoogleAnalyticsV4] session of " + userId);
	}
}
