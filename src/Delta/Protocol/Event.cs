using System;

namespace Delta.Protocol
{
	/// <summary>
	/// A server event, active from StartUnixTime until EndUnixTime.
	/// </summary>
	public class Event
	{
		public enum eType
		{
			CashDiscount = 1,
		}

		public int ID;
		public eType Type;
		public int Value; // e.g. the discount rate, per ten thousand
		public long StartUnixTime; // unix seconds, UTC
		public long EndUnixTime; // unix seconds, UTC

		public bool IsEnabled()
		{
			DateTime now = DateTime.UtcNow;
			return TimeUtility.FromUnixTimeToDateTime(StartUnixTime) <= now && now < TimeUtility.FromUnixTimeToDateTime(EndUnixTime);
		}
	}
}
