using System;

public static class TimeUtility
{
	static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	// 유닉스 시간(초)을 UTC DateTime 으로.
	public static DateTime FromUnixTimeToDateTime(long unixTime)
	{
		return epoch.AddSeconds(unixTime);
	}
}
