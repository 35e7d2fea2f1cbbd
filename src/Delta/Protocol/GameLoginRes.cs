/*
 * Game login reply: user, review-account flag, season numbers, service-check rewards, live event
 * and attendance info.
 */
namespace Delta.Protocol
{
	public class GameLoginRes
	{
		public UserInfo User;
		public int IsReviewAccount;
		public int Season;
		public int SeasonSub;
		public int SeasonDays;
		public RewardInfo[] ServiceCheckRewardList;
		public LiveEventInfo loginLiveEvent;
		public AttendanceInfo Attendance;
		public AttendanceEventInfo AttendanceEvent;
	}
}
