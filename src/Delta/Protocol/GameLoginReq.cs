/*
 * Game-server login request sending LoginKey, UID, VerInfo and an optional profile image URL.
 */
namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Game)]
	public class GameLoginReq
	{
		public string LoginKey;
		public string UID;
		public VerInfo Ver;
		public int IsUpdateProfileImgUrl; // 1 to store ProfileImgUrl
		public string ProfileImgUrl;
	}
}
