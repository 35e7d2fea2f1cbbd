namespace Delta.Protocol
{
	public class AttendanceEventInfo
	{
		public int EventIdx;
		public int Day;
		public int IsRewardToday;
		public long StartUnixTime; // unix seconds, UTC
		public long EndUnixTime; // unix seconds, UTC
	}
}
