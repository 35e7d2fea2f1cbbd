namespace Delta.Protocol
{
	/// <summary>
	/// Balances after the purchase and the achievements completed.
	/// </summary>
	public class ItemBuyRes
	{
		public int Cash;
		public int Gold;
		public int EcoPoint;
		public AchievementBriefInfo[] AchList;
	}
}
