namespace Delta.Protocol
{
	/// <summary>
	/// The player's open tuning slots and the items in them.
	/// </summary>
	public class TuningInfoRes
	{
		public class Slot
		{
			public int Index; // 1-based slot index, 1 to 8
			public long ItemUID; // 0 when the slot is empty
		}

		public Slot[] SlotList;
	}
}
