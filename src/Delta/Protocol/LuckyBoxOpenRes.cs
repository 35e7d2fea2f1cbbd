namespace Delta.Protocol
{
	public class LuckyBoxOpenRes
	{
		public long UserCash; // balance after opening
		public int RewardCash;
	}
}
