namespace Delta.Protocol
{
	/// <summary>
	/// A reward that is not an item instance: Type is an eMailType, tiItem names the item for
	/// eMailType.Item.
	/// </summary>
	public class RewardInfo
	{
		public int Type;
		public int tiItem;
		public int Count;
	}
}
