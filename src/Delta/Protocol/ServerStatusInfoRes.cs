namespace Delta.Protocol
{
	/// <summary>
	/// Each setting is 0 or 1, or null when the server leaves it unchanged.
	/// </summary>
	public class ServerStatusInfoRes
	{
		public int? enableCustomPayment;
		public int? is_iOS_Sandbox;
		public int? isAdsTest;
		public int? enableBragOut;
	}
}
