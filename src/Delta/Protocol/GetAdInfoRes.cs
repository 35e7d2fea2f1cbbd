namespace Delta.Protocol
{
	/// <summary>
	/// Per ad type: when its next free view opens (unix seconds, UTC; 0 for none) and how many were
	/// rewarded today. null leaves the client's value as it is.
	/// </summary>
	public class GetAdInfoRes
	{
		public long? CashChargeOpenUTime;
		public int? CashChargeRewardTodayCount;
		public long? EcoChargeOpenUTime;
		public int? EcoChargeRewardTodayCount;
		public long? GoldChargeOpenUTime;
		public int? GoldChargeRewardTodayCount;
		public long? StaminaOpenUTime;
		public int? StaminaChargeRewardTodayCount;
		public long? TresureBoxOpenUTime;
		public int? TresureBoxRewardTodayCount;
	}
}
