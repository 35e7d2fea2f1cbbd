namespace Delta.Protocol
{
	/// <summary>
	/// Times are unix seconds, UTC; 0 or a past time means open now.
	/// </summary>
	public class GachaInfoRes
	{
		public int FreeNormalOpenUTime;
		public int FreeSpecialNormalOpenUTime;
		public long AdFreeOpenNextUnixTime;
		public int AdTodayRewardCount;
		public int GoldKey;
	}
}
