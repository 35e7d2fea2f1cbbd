using System;

namespace Delta.Protocol
{
	/// <summary>
	/// A package the player has bought, with its sale period.
	/// </summary>
	public class PackageInfo
	{
		public int tableIndex;
		public long StartUnixTime; // unix seconds, UTC
		public long? EndUnixTime; // unix seconds, UTC; null when the sale has no end

		public bool IsAvailable()
		{
			if (EndUnixTime == null)
			{
				return true;
			}

			return DateTime.UtcNow < TimeUtility.FromUnixTimeToDateTime(EndUnixTime.Value);
		}
	}
}
