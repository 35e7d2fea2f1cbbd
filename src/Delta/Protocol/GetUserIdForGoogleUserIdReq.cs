/*
 * Login-server lookup of a user id by Google user id.
 */
namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Login)]
	public class GetUserIdForGoogleUserIdReq
	{
		public string GoogleUserId;
	}
}
