namespace Delta.Protocol
{
	public class LoginRes
	{
		public string LoginKey;
		public string ServerAddr; // game server address
		public PatchInfo Patch; // null when patching is off
		public string TeltalioLocalPaymentURL;
	}
}
