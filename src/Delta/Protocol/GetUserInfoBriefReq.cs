/*
 * Game-server request for brief info about the user UID.
 */
namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Game)]
	public class GetUserInfoBriefReq
	{
		public string UID;
	}
}
