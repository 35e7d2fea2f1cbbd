namespace Delta.Protocol
{
	/// <summary>
	/// Another player's public profile.
	/// </summary>
	public class UserInfoBrief
	{
		public string UID;
		public string NickName;
		public string ProfileImgUrl;
		public int Level;
	}
}
