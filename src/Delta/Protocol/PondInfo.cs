namespace Delta.Protocol
{
	/// <summary>
	/// A fish kept in the player's pond.
	/// </summary>
	public class PondInfo
	{
		public long ID;
	}
}
