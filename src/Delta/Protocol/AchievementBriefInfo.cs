namespace Delta.Protocol
{
	/// <summary>
	/// An achievement step completed by a request.
	/// </summary>
	public class AchievementBriefInfo
	{
		public int tiAchievement;
		public int Step;
	}
}
