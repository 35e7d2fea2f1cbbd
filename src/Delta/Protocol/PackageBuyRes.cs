/*
 * Package purchase reply with the new VIP level and experience plus a PackageInfo.
 */
namespace Delta.Protocol
{
	public class PackageBuyRes
	{
		public int VipLevel;
		public int VipExp;
		public PackageInfo Info;
	}
}
