/*
 * Login-server request to create an account, sending the client's VerInfo.
 */
namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Login)]
	public class AccountCreateReq
	{
		public VerInfo Ver;
	}
}
