namespace Delta.Protocol
{
	/// <summary>
	/// A catcher point in use. stTime and fiTime are unix seconds, UTC; 0 when idle.
	/// </summary>
	public class CatcherInfo
	{
		public enum eType
		{
			Normal = 1,
			VIP,
			Cash_1,
			Cash_2,
		}

		public int idx;
		public eType Type;
		public int tiCatcher;
		public int stTime;
		public int fiTime;
	}
}
