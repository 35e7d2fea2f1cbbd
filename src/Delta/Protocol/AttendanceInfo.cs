namespace Delta.Protocol
{
	public class AttendanceInfo
	{
		public int Day; // days attended in the current cycle, today included
		public int IsRewardToday;
	}
}
