namespace Delta.Protocol
{
	/// <summary>
	/// An item the player received.
	/// </summary>
	public class ItemBriefInfo
	{
		public long UID;
		public int tiItem;
		public int Count;
	}
}
