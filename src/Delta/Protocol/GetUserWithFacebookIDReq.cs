/*
 * Login-server request for the user linked to Facebook id fbid.
 */
namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Login)]
	public class GetUserWithFacebookIDReq
	{
		public string fbid;
	}
}
