namespace Delta.Protocol
{
	/// <summary>
	/// RewardEnabled: 아직 받을 보상이 있는지. 받았으면 Season, Rank, RewardCash 와 새 보석 잔액 Cash.
	/// </summary>
	public class RankingRewardRes
	{
		public bool RewardEnabled;
		public int Season;
		public int Rank;
		public int RewardCash;
		public int Cash;
	}
}
