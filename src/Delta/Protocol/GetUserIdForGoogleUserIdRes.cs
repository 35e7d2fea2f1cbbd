/*
 * Reply to the Google user id lookup, holding the UID.
 */
namespace Delta.Protocol
{
	public class GetUserIdForGoogleUserIdRes
	{
		public string UID;
	}
}
