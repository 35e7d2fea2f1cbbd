/*
 * Server info reply holding the IsReview flag and the login server address.
 */
namespace Delta.Protocol
{
	public class ServerInfoRes
	{
		public int IsReview;
		public string LoginServerAddr;
	}
}
