/*
 * Game-server request linking a Google user id to user UID.
 */
namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Game)]
	public class SetUserGoogleUserIdReq
	{
		public string GoogleUserId;
		public string UID;
	}
}
