/*
 * Reply to the email lookup, holding the found UID.
 */
namespace Delta.Protocol
{
	public class GetUserIdForEmailRes
	{
		public string UID;
	}
}
