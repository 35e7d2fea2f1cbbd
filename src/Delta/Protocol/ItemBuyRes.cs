namespace Delta.Protocol
{
	/// <summary>
	/// Balances after the purchase, the items received and the achievements completed.
	/// </summary>
	public class ItemBuyRes
	{
		public int Cash;
		public int Gold;
		public int EcoPoint;
		public ItemBriefInfo[] ItemList;
		public AchievementBriefInfo[] AchList;
	}
}
