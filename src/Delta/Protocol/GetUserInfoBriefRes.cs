/*
 * Reply holding a UserInfoBrief for the requested user.
 */
namespace Delta.Protocol
{
	public class GetUserInfoBriefRes
	{
		public UserInfoBrief Info;
	}
}
