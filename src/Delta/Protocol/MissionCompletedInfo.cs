namespace Delta.Protocol
{
	/// <summary>
	/// A mission completed by a request.
	/// </summary>
	public class MissionCompletedInfo
	{
		public int tiMission;
	}
}
