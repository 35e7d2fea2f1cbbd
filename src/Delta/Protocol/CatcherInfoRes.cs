namespace Delta.Protocol
{
	/// <summary>
	/// The player's gathering points, and today's rewarded ad views that opened one.
	/// </summary>
	public class CatcherInfoRes
	{
		public CatcherInfo[] CatcherList;
		public int AdTodayRewardCount;
	}
}
