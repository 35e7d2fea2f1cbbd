namespace Delta.Protocol
{
	/// <summary>
	/// Balances after the charge. The free-view fields come only with a free charge.
	/// </summary>
	public class CashChargeRes
	{
		public int Cash;
		public int VipLevel;
		public int VipExp;
		public long? FreeOpenNextUnixTime; // unix seconds, UTC
		public int? FreeRewardTodayCount;
	}
}
