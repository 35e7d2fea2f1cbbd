namespace Delta.Protocol
{
	/// <summary>
	/// A reward that is not an item instance: Type is an eMailType.
	/// </summary>
	public class RewardInfo
	{
		public int Type;
		public int Count;
	}
}
