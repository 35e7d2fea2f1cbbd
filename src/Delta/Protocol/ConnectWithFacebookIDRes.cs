/*
 * Reply to a Facebook connect request, holding the resulting UserInfo.
 */
namespace Delta.Protocol
{
	public class ConnectWithFacebookIDRes
	{
		public UserInfo User;
	}
}
