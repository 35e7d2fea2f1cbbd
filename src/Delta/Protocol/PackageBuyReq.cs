/*
 * Game-server package purchase request naming the package table row.
 */
namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Game)]
	public class PackageBuyReq
	{
		public int tableIndex;
	}
}
