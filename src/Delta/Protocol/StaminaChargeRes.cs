namespace Delta.Protocol
{
	/// <summary>
	/// Balances after the charge; Cash is null when nothing was spent. The free-view fields come only
	/// with a free charge.
	/// </summary>
	public class StaminaChargeRes
	{
		public int? Cash;
		public int Stamina;
		public long StaminaChargeUTime; // unix seconds, UTC
		public long? FreeOpenNextUnixTime; // unix seconds, UTC
		public int? FreeRewardTodayCount;
	}
}
