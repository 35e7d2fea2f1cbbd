namespace Delta.Protocol
{
	public class GetUserWithFacebookIDRes
	{
		public UserInfo User; // null when no account is linked to the id
	}
}
