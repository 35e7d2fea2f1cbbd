namespace Delta.Protocol
{
	/// <summary>
	/// Balances after the charge; Cash is null when nothing was spent. The free-view fields come only
	/// with a free charge.
	/// </summary>
	public class EcoChargeRes
	{
		public int? Cash;
		public int Eco;
		public long? FreeOpenNextUnixTime; // unix seconds, UTC
		public int? FreeRewardTodayCount;
		public AchievementBriefInfo[] AchList;
		public MissionCompletedInfo[] missionCompleted;
	}
}
