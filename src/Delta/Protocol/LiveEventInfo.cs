namespace Delta.Protocol
{
	/// <summary>
	/// A live event; Type is an eLiveEventType.
	/// </summary>
	public class LiveEventInfo
	{
		public int Type;
		public long StartUnixTime; // unix seconds, UTC
		public long EndUnixTime; // unix seconds, UTC
	}
}
