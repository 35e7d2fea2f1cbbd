namespace Delta.Protocol
{
	/// <summary>
	/// Result of a verified store purchase. Info is set for a package purchase.
	/// </summary>
	public class PurchaseRes
	{
		public int Cash;
		public int VipLevel;
		public int VipExp;
		public PackageInfo Info;
		public AchievementBriefInfo[] AchList;
	}
}
