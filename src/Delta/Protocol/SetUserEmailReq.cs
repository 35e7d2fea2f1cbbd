/*
 * Game-server request to set the email for user UID.
 */
namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Game)]
	public class SetUserEmailReq
	{
		public string email;
		public string UID;
	}
}
