/*
 * Login-server request for server info, sending the client version string.
 */
namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Login)]
	public class ServerInfoReq
	{
		public string ClientVersion;
	}
}
