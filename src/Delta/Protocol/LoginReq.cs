/*
 * Login-server login request sending the UID and the client VerInfo.
 */
namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Login)]
	public class LoginReq
	{
		public string UID;
		public VerInfo Ver;
	}
}
