/*
 * Reply carrying an array of PackageInfo entries.
 */
namespace Delta.Protocol
{
	public class GetPackageInfoRes
	{
		public PackageInfo[] Info;
	}
}
