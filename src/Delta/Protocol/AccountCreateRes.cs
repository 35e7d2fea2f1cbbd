/*
 * Account creation reply; User holds the new account's UserInfo.
 */
namespace Delta.Protocol
{
	public class AccountCreateRes
	{
		public UserInfo User;
	}
}
