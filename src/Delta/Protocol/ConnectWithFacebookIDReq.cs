namespace Delta.Protocol
{
	[ServerType(ServerTypeAttribute.Type.Login)]
	public class ConnectWithFacebookIDReq
	{
		public string lastUID; // "0" when there was none
		public string newUID;
		public string fbid;
	}
}
