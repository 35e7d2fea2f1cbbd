/*
 * Login-server lookup of a user id by email address.
 */
namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Login)]
	public class GetUserIdForEmailReq
	{
		public string email;
	}
}
